/*
 * Stand-in for tsACV.dll, the native activation-code checker, which can't be had here.
 * Only the one function that Configuration imports is written. It is the licence check and it
 * stays in force: every code is refused (0, the callers' failure) and the buffer is left as it is.
 */
int ValidateActivationCode(const char *strRegistrationName, const char *strScreenName, const char *strNumUses, char *strActivationCode)
{
	(void)strRegistrationName;
	(void)strScreenName;
	(void)strNumUses;
	(void)strActivationCode;
	return 0;
}
