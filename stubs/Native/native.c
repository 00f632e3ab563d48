/* Stand-in for the iOS native plug-in (the DllImport("__Internal") functions): keychain, photo picker, save, share, page curl. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef void (*SendMessageFn)(const char *objectName, const char *methodName, const char *message);

static char dataDir[4096] = ".";
static SendMessageFn sendMessage;

static const char *S(const char *s)
{
	return s ? s : "";
}

/* <dataDir>/<name> */
static void DataFile(char *out, size_t size, const char *name)
{
	snprintf(out, size, "%s/%s", dataDir, name);
}

static void Log(const char *format, ...)
{
	char path[4352];
	FILE *f;
	va_list args;
	DataFile(path, sizeof path, "native.log");
	f = fopen(path, "a");
	if (!f)
		return;
	va_start(args, format);
	vfprintf(f, format, args);
	va_end(args);
	fputc('\n', f);
	fclose(f);
}

static void Send(const char *objectName, const char *methodName, const char *message)
{
	Log("UnitySendMessage %s %s \"%s\"", objectName, methodName, message);
	if (sendMessage)
		sendMessage(objectName, methodName, message);
}

void NativeInit(const char *dataPath, SendMessageFn unitySendMessage)
{
	size_t n;
	snprintf(dataDir, sizeof dataDir, "%s", dataPath && *dataPath ? dataPath : ".");
	n = strlen(dataDir);
	if (n > 1 && dataDir[n - 1] == '/')
		dataDir[n - 1] = '\0';
	mkdir(dataDir, 0755);
	sendMessage = unitySendMessage;
	Log("NativeInit %s", dataDir);
}

/* The keychain: identifier, open time and check time, one a line. */
static void ReadKeychain(char fields[3][1024])
{
	char path[4352];
	FILE *f;
	int i;
	for (i = 0; i < 3; i++)
		fields[i][0] = '\0';
	DataFile(path, sizeof path, "keychain.txt");
	f = fopen(path, "r");
	if (!f)
		return;
	for (i = 0; i < 3 && fgets(fields[i], 1024, f); i++)
		fields[i][strcspn(fields[i], "\r\n")] = '\0';
	fclose(f);
}

void SetInfo(const char *identifier, const char *openTime, const char *checkTime)
{
	char fields[3][1024];
	const char *given[3];
	char path[4352];
	FILE *f;
	int i;
	given[0] = S(identifier);
	given[1] = S(openTime);
	given[2] = S(checkTime);
	Log("SetInfo \"%s\" \"%s\" \"%s\"", given[0], given[1], given[2]);
	ReadKeychain(fields);
	for (i = 0; i < 3; i++)
		if (*given[i])
		{
			snprintf(fields[i], sizeof fields[i], "%s", given[i]);
			fields[i][strcspn(fields[i], "\r\n")] = '\0';
		}
	DataFile(path, sizeof path, "keychain.txt");
	f = fopen(path, "w");
	if (!f)
		return;
	fprintf(f, "%s\n%s\n%s\n", fields[0], fields[1], fields[2]);
	fclose(f);
}

void GainInfo(const char *objName, const char *methodName)
{
	char fields[3][1024];
	char text[3 * 1024 + 3];
	Log("GainInfo %s %s", S(objName), S(methodName));
	ReadKeychain(fields);
	snprintf(text, sizeof text, "%s&%s&%s", fields[0], fields[1], fields[2]);
	Send(S(objName), S(methodName), text);
}

static int CopyFile(const char *from, const char *to)
{
	char buffer[65536];
	size_t n;
	int ok = 1;
	FILE *in = fopen(from, "rb");
	FILE *out;
	if (!in)
		return 0;
	out = fopen(to, "wb");
	if (!out)
	{
		fclose(in);
		return 0;
	}
	while ((n = fread(buffer, 1, sizeof buffer, in)) > 0)
		if (fwrite(buffer, 1, n, out) != n)
			ok = 0;
	if (ferror(in))
		ok = 0;
	fclose(in);
	if (fclose(out) != 0)
		ok = 0;
	return ok;
}

/* The photo picker: the picture NATIVE_PHOTO names is the one picked; none is a cancel.
   The answer is the picture's scale factor ("1": its own size), or empty on a cancel. */
void SelectPhotoImg(const char *storyboard)
{
	char path[4352];
	const char *photo = getenv("NATIVE_PHOTO");
	Log("SelectPhotoImg %s photo=%s", S(storyboard), S(photo));
	DataFile(path, sizeof path, "ph1.jpg");
	if (photo && *photo && CopyFile(photo, path))
		Send("MasterControl", "PhotographPaveReturn", "1");
	else
		Send("MasterControl", "PhotographPaveReturn", "");
}

/* Saves the PNG to the photo album: <dataDir>/Photos/<n>.png, n the first free number. */
void gotoImagePage(const unsigned char *bytes, int length)
{
	char dir[4352];
	char path[4400];
	struct stat st;
	FILE *f;
	int n = 1;
	DataFile(dir, sizeof dir, "Photos");
	mkdir(dir, 0755);
	do
		snprintf(path, sizeof path, "%s/%d.png", dir, n++);
	while (stat(path, &st) == 0);
	f = fopen(path, "wb");
	if (f)
	{
		if (length > 0 && bytes)
			fwrite(bytes, 1, (size_t)length, f);
		fclose(f);
	}
	Log("gotoImagePage %d bytes -> %s", length, f ? path : "(not saved)");
	Send("MasterControl", "ReturnScene", "");
}

void gotoShare(void)
{
	Log("gotoShare");
	Send("MasterControl", "ReturnScene", "");
}

void gotoPageCurve(const char *xmlPath, int pathType, int showID)
{
	Log("gotoPageCurve xmlPath=%s pathType=%d showID=%d", S(xmlPath), pathType, showID);
}
