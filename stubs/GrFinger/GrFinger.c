/*
 * Stand-in for the native GrFinger library (GrFinger.dll) and the fingerprint reader behind it,
 * neither of which can be had here. Built into libGrFinger.so by 003_part's build; Mono finds it
 * for "GrFinger.dll", and the program's App.config maps "user32.dll" (GetDC, ReleaseDC) to it.
 * Images are decoded, made and saved with libgdiplus, Mono's GDI+; under Mono an HBITMAP is a
 * GDI+ bitmap, so the bitmaps made here are what Image.FromHbitmap reads.
 *
 * Capture: a sensor "File" is plugged from GrCapInitialize on; GrCapLoadImageFromFile delivers a
 * file's image through it. When GRFINGER_SENSOR_DIR names a folder, a thread plays the reader
 * device: the sensor "Reader" is plugged while that folder exists, and while capture runs on it
 * each image file placed there is a finger (down, image, up), then the file is removed.
 */
#include <dirent.h>
#include <math.h>
#include <stdio.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define GR_OK 0
#define GR_ERROR_PARAMETERS -2
#define GR_ERROR_IMAGE -4
#define GR_ERROR_SENSOR -5
#define GR_PLUG 21
#define GR_UNPLUG 20
#define GR_FINGER_DOWN 11
#define GR_FINGER_UP 10
#define READER_RESOLUTION 500

typedef void (*StatusCallBack)(const char *idSensor, int event);
typedef void (*FingerCallBack)(const char *idSensor, int event);
typedef void (*ImageCallBack)(const char *idSensor, unsigned int width, unsigned int height, unsigned char *rawImage, int res);

/* The few libgdiplus entry points used here; Debian ships the library without its header. */
typedef struct { uint32_t version; void *debugEventCallback; int suppressBackgroundThread; int suppressExternalCodecs; } GdiplusStartupInput;
/* libgdiplus writes its own fields after the documented ones: the room at the end takes them. */
typedef struct { unsigned int width, height; int stride, pixelFormat; void *scan0; uintptr_t reserved; char privateFields[128]; } BitmapData;
typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } CLSID;
int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
int GdipLoadImageFromFile(const uint16_t *fileName, void **image);
int GdipGetImageWidth(void *image, unsigned int *width);
int GdipGetImageHeight(void *image, unsigned int *height);
int GdipBitmapLockBits(void *bitmap, const void *rect, unsigned int flags, int format, BitmapData *data);
int GdipBitmapUnlockBits(void *bitmap, BitmapData *data);
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
int GdipCloneImage(void *image, void **clone);
int GdipDisposeImage(void *image);
int GdipSaveImageToFile(void *image, const uint16_t *fileName, const CLSID *encoder, const void *parameters);
#define PixelFormat32bppARGB 0x26200A

typedef struct
{
	const char *id;
	FingerCallBack finger;
	ImageCallBack image;
} Sensor;

static pthread_mutex_t lock;
static pthread_once_t once = PTHREAD_ONCE_INIT;
static StatusCallBack status;
static Sensor sensors[2] = { { "File" }, { "Reader" } };
static pthread_t reader;
static volatile int readerRunning;

/* One recursive lock over the capture state, so that callbacks may call back in. */
static void start(void)
{
	pthread_mutexattr_t attributes;
	uintptr_t token;
	GdiplusStartupInput input = { 1 };
	pthread_mutexattr_init(&attributes);
	pthread_mutexattr_settype(&attributes, PTHREAD_MUTEX_RECURSIVE);
	pthread_mutex_init(&lock, &attributes);
	GdiplusStartup(&token, &input, NULL);
}

/* UTF-8 to the UTF-16 that libgdiplus takes for file names; the caller frees it. */
static uint16_t *wide(const char *text)
{
	size_t length = strlen(text), n = 0;
	uint16_t *result = malloc((length + 1) * sizeof(uint16_t));
	const unsigned char *p = (const unsigned char *)text;
	while (*p)
	{
		unsigned int c = *p++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		c &= more == 0 ? 0x7F : 0x3F >> more;
		for (; more > 0 && (*p & 0xC0) == 0x80; more--)
			c = (c << 6) | (*p++ & 0x3F);
		if (c >= 0x10000)
		{
			c -= 0x10000;
			result[n++] = 0xD800 | (c >> 10);
			c = 0xDC00 | (c & 0x3FF);
		}
		result[n++] = c;
	}
	result[n] = 0;
	return result;
}

/* Decodes an image file into 8-bit grey, one byte a pixel, rows top down; NULL if unreadable. */
static unsigned char *loadGrey(const char *fileName, unsigned int *width, unsigned int *height)
{
	void *image = NULL;
	BitmapData data;
	unsigned char *grey = NULL;
	uint16_t *name = wide(fileName);
	int loaded = GdipLoadImageFromFile(name, &image) == 0;
	free(name);
	if (!loaded)
		return NULL;
	GdipGetImageWidth(image, width);
	GdipGetImageHeight(image, height);
	if (*width > 0 && *height > 0 && GdipBitmapLockBits(image, NULL, 1, PixelFormat32bppARGB, &data) == 0)
	{
		grey = malloc((size_t)*width * *height);
		for (unsigned int y = 0; y < *height; y++)
		{
			const uint32_t *row = (const uint32_t *)((const char *)data.scan0 + (size_t)y * data.stride);
			for (unsigned int x = 0; x < *width; x++)
			{
				uint32_t p = row[x];
				grey[(size_t)y * *width + x] = (((p >> 16) & 0xFF) * 299 + ((p >> 8) & 0xFF) * 587 + (p & 0xFF) * 114) / 1000;
			}
		}
		GdipBitmapUnlockBits(image, &data);
	}
	GdipDisposeImage(image);
	return grey;
}

/* A 32-bit ARGB GDI+ bitmap that owns a copy of the given pixels. */
static void *toBitmap(uint32_t *pixels, int width, int height)
{
	void *view = NULL, *bitmap = NULL;
	if (GdipCreateBitmapFromScan0(width, height, width * 4, PixelFormat32bppARGB, pixels, &view) != 0)
		return NULL;
	GdipCloneImage(view, &bitmap);
	GdipDisposeImage(view);
	return bitmap;
}

/* The grey image as opaque ARGB pixels; the caller frees them. */
static uint32_t *toArgb(const unsigned char *raw, int width, int height)
{
	uint32_t *pixels = malloc((size_t)width * height * sizeof(uint32_t));
	for (size_t i = 0; i < (size_t)width * height; i++)
		pixels[i] = 0xFF000000u | raw[i] * 0x010101u;
	return pixels;
}

static Sensor *findSensor(const char *idSensor)
{
	for (int i = 0; i < 2; i++)
		if (idSensor != NULL && strcmp(sensors[i].id, idSensor) == 0)
			return &sensors[i];
	return NULL;
}

/* Hands a file's image to the sensor's image callback. */
static int deliver(Sensor *sensor, const char *fileName, int res)
{
	unsigned int width, height;
	unsigned char *raw = loadGrey(fileName, &width, &height);
	if (raw == NULL)
		return GR_ERROR_IMAGE;
	if (sensor->image != NULL)
		sensor->image(sensor->id, width, height, raw, res);
	free(raw);
	return GR_OK;
}

/* The reader device: watches GRFINGER_SENSOR_DIR for the sensor and for fingers placed on it. */
static void *readerLoop(void *folder)
{
	int plugged = 0;
	Sensor *sensor = &sensors[1];
	while (readerRunning)
	{
		struct stat info;
		int exists = stat(folder, &info) == 0 && S_ISDIR(info.st_mode);
		pthread_mutex_lock(&lock);
		if (exists != plugged)
		{
			plugged = exists;
			if (!plugged)
				sensor->finger = NULL, sensor->image = NULL;
			if (status != NULL)
				status(sensor->id, plugged ? GR_PLUG : GR_UNPLUG);
		}
		DIR *directory = plugged && sensor->image != NULL ? opendir(folder) : NULL;
		struct dirent *entry;
		char path[4096];
		while (directory != NULL && (entry = readdir(directory)) != NULL)
		{
			struct timespec now;
			clock_gettime(CLOCK_REALTIME, &now);
			snprintf(path, sizeof path, "%s/%s", (char *)folder, entry->d_name);
			/* A file still being written (changed in the last 300 ms) waits for the next round. */
			if (entry->d_name[0] == '.' || stat(path, &info) != 0 || !S_ISREG(info.st_mode)
				|| (now.tv_sec - info.st_mtim.tv_sec) * 1000 + (now.tv_nsec - info.st_mtim.tv_nsec) / 1000000 < 300)
				continue;
			if (sensor->finger != NULL)
				sensor->finger(sensor->id, GR_FINGER_DOWN);
			deliver(sensor, path, READER_RESOLUTION);
			if (sensor->finger != NULL)
				sensor->finger(sensor->id, GR_FINGER_UP);
			unlink(path);
			break;
		}
		if (directory != NULL)
			closedir(directory);
		pthread_mutex_unlock(&lock);
		usleep(100000);
	}
	return NULL;
}

int GrInitialize(void)
{
	pthread_once(&once, start);
	return GR_OK;
}

int GrFinalize(void)
{
	return GR_OK;
}

int GrCapInitialize(StatusCallBack statusCallBack)
{
	const char *folder = getenv("GRFINGER_SENSOR_DIR");
	pthread_once(&once, start);
	if (statusCallBack == NULL)
		return GR_ERROR_PARAMETERS;
	pthread_mutex_lock(&lock);
	status = statusCallBack;
	status(sensors[0].id, GR_PLUG);
	pthread_mutex_unlock(&lock);
	if (folder != NULL && *folder != 0 && !readerRunning)
	{
		readerRunning = 1;
		pthread_create(&reader, NULL, readerLoop, strdup(folder));
	}
	return GR_OK;
}

int GrCapFinalize(void)
{
	if (readerRunning)
	{
		readerRunning = 0;
		pthread_join(reader, NULL);
	}
	pthread_mutex_lock(&lock);
	status = NULL;
	for (int i = 0; i < 2; i++)
		sensors[i].finger = NULL, sensors[i].image = NULL;
	pthread_mutex_unlock(&lock);
	return GR_OK;
}

int GrCapStartCapture(const char *idSensor, FingerCallBack fingerCallBack, ImageCallBack imageCallBack)
{
	Sensor *sensor = findSensor(idSensor);
	if (sensor == NULL || imageCallBack == NULL)
		return GR_ERROR_SENSOR;
	pthread_mutex_lock(&lock);
	sensor->finger = fingerCallBack;
	sensor->image = imageCallBack;
	pthread_mutex_unlock(&lock);
	return GR_OK;
}

int GrCapStopCapture(const char *idSensor)
{
	Sensor *sensor = findSensor(idSensor);
	if (sensor == NULL)
		return GR_ERROR_SENSOR;
	pthread_mutex_lock(&lock);
	sensor->finger = NULL;
	sensor->image = NULL;
	pthread_mutex_unlock(&lock);
	return GR_OK;
}

int GrCapLoadImageFromFile(const char *fileName, int res)
{
	int result;
	if (fileName == NULL || res <= 0)
		return GR_ERROR_PARAMETERS;
	pthread_mutex_lock(&lock);
	result = sensors[0].image == NULL ? GR_ERROR_SENSOR : deliver(&sensors[0], fileName, res);
	pthread_mutex_unlock(&lock);
	return result;
}

int GrCapRawImageToHandle(const unsigned char *rawImage, unsigned int width, unsigned int height, void *hdc, void **hBmp)
{
	uint32_t *pixels;
	if (rawImage == NULL || width == 0 || height == 0 || hBmp == NULL)
		return GR_ERROR_PARAMETERS;
	pixels = toArgb(rawImage, width, height);
	*hBmp = toBitmap(pixels, width, height);
	free(pixels);
	return *hBmp != NULL ? GR_OK : GR_ERROR_IMAGE;
}

/* user32 stand-ins: nothing here draws on a device context, so any non-null token will do. */
void *GetDC(void *hWnd)
{
	static int token;
	return &token;
}

int ReleaseDC(void *hWnd, void *hDC)
{
	return 1;
}
