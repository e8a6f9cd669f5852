/* Stand-in for the native notification plugin "plugintest" (DllImport'ed by src/notifications.cs,
 * src/timing.cs, src/toast.cs, src/notify.cs): each call prints one line, e.g. "plugintest: Notify(1500, 2)",
 * to stdout and appends the same line to the file named by $PLUGINTEST_LOG when that is set.
 * Build: gcc -shared -fPIC -o libplugintest.so plugintest.c */
#include <stdio.h>
#include <stdlib.h>

static void LogCall(const char *sCall)
{
	const char *sLog = getenv("PLUGINTEST_LOG");

	printf("plugintest: %s\n", sCall);
	fflush(stdout);
	if (sLog != NULL && sLog[0] != '\0')
	{
		FILE *fLog = fopen(sLog, "a");
		if (fLog != NULL)
		{
			fprintf(fLog, "plugintest: %s\n", sCall);
			fclose(fLog);
		}
	}
}

int Notify(int iDelay, int iLanguage)
{
	char sCall[64];

	snprintf(sCall, sizeof(sCall), "Notify(%d, %d)", iDelay, iLanguage);
	LogCall(sCall);
	return 0;
}

int NotifyClear(void)
{
	LogCall("NotifyClear()");
	return 0;
}

int NotifyAuthorize(void)
{
	LogCall("NotifyAuthorize()");
	return 0;
}

int Minimize(void)
{
	LogCall("Minimize()");
	return 0;
}

int NotifyFi(void)
{
	LogCall("NotifyFi()");
	return 0;
}

int NotifySe(void)
{
	LogCall("NotifySe()");
	return 0;
}

int NotifyEn(void)
{
	LogCall("NotifyEn()");
	return 0;
}

int FooPluginFunction(void)
{
	LogCall("FooPluginFunction()");
	return 42;
}
