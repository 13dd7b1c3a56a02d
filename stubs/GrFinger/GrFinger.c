/*
 * Stand-in for the native GrFinger library (GrFinger.dll) and the fingerprint reader behind it,
 * neither of which can be had here. Built into libGrFinger.so by GrFingerSampleCPPdotNET's build;
 * Mono finds it for "GrFinger.dll", and the program's App.config maps "user32.dll" (GetDC,
 * ReleaseDC) to it.
 * Images are decoded, made and saved with libgdiplus, Mono's GDI+; under Mono an HBITMAP is a
 * GDI+ bitmap, so the bitmaps made here are what Image.FromHbitmap reads.
 *
 * Capture: a sensor "File" is plugged from GrCapInitialize on; GrCapLoadImageFromFile delivers a
 * file's image through it. When GRFINGER_SENSOR_DIR names a folder, a thread plays the reader
 * device: the sensor "Reader" is plugged while that folder exists, and while capture runs on it
 * each image file placed there is a finger (down, image, up), then the file is removed.
 *
 * Matching, a simple scheme of its own: the image is cut into 8x8 blocks, and a block is a feature
 * ("minutia") where its grey gradients run in more than one direction (the smaller eigenvalue of
 * the block's gradient structure tensor is high) and more so than in its neighbours. A feature
 * keeps the gradients' centre of mass and their main direction (0-179 degrees, its inclination); a
 * template holds at most 50 of the strongest. Two templates are compared under every shift that
 * lays one feature of the first on a feature of the second with directions within the rotation
 * tolerance; under the best shift, features that meet within 6 pixels and the tolerance match.
 * The score is 100 * 2 * matched / (features of both); a match reaches the threshold.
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
#define GR_MATCH 1
#define GR_NOT_MATCH 0
#define GR_ERROR_PARAMETERS -2
#define GR_ERROR_EXTRACT -3
#define GR_ERROR_IMAGE -4
#define GR_ERROR_SENSOR -5
#define GR_PLUG 21
#define GR_UNPLUG 20
#define GR_FINGER_DOWN 11
#define GR_FINGER_UP 10
#define READER_RESOLUTION 500
#define BLOCK 8
#define MAX_FEATURES 50
#define MIN_FEATURES 3
#define MIN_RESPONSE 500.0
#define TOLERANCE 6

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

/* Matching: a template's features, and the default context's parameters, prepared query and last
 * match (its query and which of the query's features matched). */
typedef struct { uint16_t x, y, angle; } Feature;
typedef struct { char magic[2]; uint16_t count; Feature features[MAX_FEATURES]; } Template;
typedef struct { float response; Feature feature; } Candidate;

static int identifyThreshold, identifyRotation, verifyThreshold, verifyRotation;
static Template prepared, lastQuery;
static int preparedSet, lastSet;
static unsigned char lastMatched[MAX_FEATURES];
static int colors[6] = { 0x0000FF, 0x00FF00, 0xFF0000, 0xFFFF00, 0x00A5FF, 0xFF00FF };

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
	identifyThreshold = verifyThreshold = 40;
	identifyRotation = verifyRotation = 30;
	return GR_OK;
}

int GrFinalize(void)
{
	preparedSet = lastSet = 0;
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

/* Matching: templates, comparison, parameters and drawing. */

static int templateSize(const Template *t)
{
	return 4 + t->count * (int)sizeof(Feature);
}

/* The template in a buffer, checked; NULL if it is none of ours. */
static const Template *readTemplate(const char *tpt)
{
	const Template *t = (const Template *)tpt;
	return t != NULL && t->magic[0] == 'G' && t->magic[1] == 'F' && t->count <= MAX_FEATURES ? t : NULL;
}

static int angleDifference(int a, int b)
{
	int d = abs(a - b) % 180;
	return d < 90 ? d : 180 - d;
}

static int byResponse(const void *a, const void *b)
{
	const Candidate *x = a, *y = b;
	return x->response < y->response ? 1 : x->response > y->response ? -1 : 0;
}

int GrExtract(const unsigned char *raw, int width, int height, int res, char *tpt, int *tptSize, int context)
{
	int columns = width / BLOCK, rows = height / BLOCK, n = 0;
	float *response;
	Candidate *candidates;
	Template *t = (Template *)tpt;
	if (raw == NULL || tpt == NULL || tptSize == NULL || columns < 1 || rows < 1 || res <= 0 || context != 0)
		return GR_ERROR_PARAMETERS;
	response = calloc((size_t)columns * rows, sizeof(float));
	candidates = calloc((size_t)columns * rows, sizeof(Candidate));
	for (int by = 0; by < rows; by++)
		for (int bx = 0; bx < columns; bx++)
		{
			double sxx = 0, syy = 0, sxy = 0, mass = 0, mx = 0, my = 0;
			for (int y = by * BLOCK; y < (by + 1) * BLOCK; y++)
				for (int x = bx * BLOCK; x < (bx + 1) * BLOCK; x++)
				{
					double gx = x > 0 && x < width - 1 ? raw[y * width + x + 1] - raw[y * width + x - 1] : 0;
					double gy = y > 0 && y < height - 1 ? raw[(y + 1) * width + x] - raw[(y - 1) * width + x] : 0;
					sxx += gx * gx, syy += gy * gy, sxy += gx * gy;
					mass += gx * gx + gy * gy, mx += (gx * gx + gy * gy) * x, my += (gx * gx + gy * gy) * y;
				}
			double lambda = (sxx + syy) / 2 - sqrt((sxx - syy) * (sxx - syy) / 4 + sxy * sxy);
			Candidate *c = &candidates[by * columns + bx];
			response[by * columns + bx] = c->response = lambda / (BLOCK * BLOCK);
			if (mass > 0)
			{
				c->feature.x = (uint16_t)(mx / mass + 0.5);
				c->feature.y = (uint16_t)(my / mass + 0.5);
				c->feature.angle = (uint16_t)((int)(atan2(2 * sxy, sxx - syy) * 90 / M_PI + 180) % 180);
			}
		}
	/* Only blocks above the floor and not weaker than any neighbour stay. */
	for (int i = 0; i < columns * rows; i++)
	{
		int keep = response[i] >= MIN_RESPONSE;
		for (int dy = -1; dy <= 1 && keep; dy++)
			for (int dx = -1; dx <= 1 && keep; dx++)
			{
				int x = i % columns + dx, y = i / columns + dy;
				if ((dx || dy) && x >= 0 && x < columns && y >= 0 && y < rows)
					keep = response[y * columns + x] < response[i] || (response[y * columns + x] == response[i] && y * columns + x > i);
			}
		if (keep)
			candidates[n++] = candidates[i];
	}
	qsort(candidates, n, sizeof(Candidate), byResponse);
	n = n < MAX_FEATURES ? n : MAX_FEATURES;
	if (n >= MIN_FEATURES)
	{
		t->magic[0] = 'G', t->magic[1] = 'F', t->count = n;
		for (int i = 0; i < n; i++)
			t->features[i] = candidates[i].feature;
		*tptSize = templateSize(t);
		lastSet = 0;
	}
	free(response);
	free(candidates);
	return n < MIN_FEATURES ? GR_ERROR_EXTRACT : n * 100 / MAX_FEATURES;
}

/* Query features that meet reference features under the shift (dx, dy); flags them if asked. */
static int pairs(const Template *q, const Template *r, int dx, int dy, int rotation, unsigned char *matched)
{
	unsigned char used[MAX_FEATURES] = { 0 };
	int count = 0;
	for (int i = 0; i < q->count; i++)
		for (int j = 0; j < r->count; j++)
			if (!used[j] && abs(q->features[i].x + dx - r->features[j].x) <= TOLERANCE && abs(q->features[i].y + dy - r->features[j].y) <= TOLERANCE
				&& angleDifference(q->features[i].angle, r->features[j].angle) <= rotation)
			{
				used[j] = 1;
				count++;
				if (matched != NULL)
					matched[i] = 1;
				break;
			}
	return count;
}

/* The score of the query against the reference, kept as the context's last match. */
static int match(const Template *q, const Template *r, int rotation)
{
	int best = 0, bestX = 0, bestY = 0;
	for (int i = 0; i < q->count; i++)
		for (int j = 0; j < r->count; j++)
		{
			int dx = r->features[j].x - q->features[i].x, dy = r->features[j].y - q->features[i].y, count;
			if (angleDifference(q->features[i].angle, r->features[j].angle) <= rotation && (count = pairs(q, r, dx, dy, rotation, NULL)) > best)
				best = count, bestX = dx, bestY = dy;
		}
	lastQuery = *q;
	memset(lastMatched, 0, sizeof lastMatched);
	pairs(q, r, bestX, bestY, rotation, lastMatched);
	lastSet = 1;
	return q->count + r->count > 0 ? 200 * best / (q->count + r->count) : 0;
}

int GrVerify(const char *queryTemplate, const char *referenceTemplate, int *verifyScore, int context)
{
	const Template *q = readTemplate(queryTemplate), *r = readTemplate(referenceTemplate);
	if (q == NULL || r == NULL || verifyScore == NULL || context != 0)
		return GR_ERROR_PARAMETERS;
	*verifyScore = match(q, r, verifyRotation);
	return *verifyScore >= verifyThreshold ? GR_MATCH : GR_NOT_MATCH;
}

int GrIdentifyPrepare(const char *templateQuery, int context)
{
	const Template *q = readTemplate(templateQuery);
	if (q == NULL || context != 0)
		return GR_ERROR_PARAMETERS;
	prepared = *q;
	preparedSet = 1;
	return GR_OK;
}

int GrIdentify(const char *templateReference, int *identifyScore, int context)
{
	const Template *r = readTemplate(templateReference);
	if (r == NULL || identifyScore == NULL || context != 0 || !preparedSet)
		return GR_ERROR_PARAMETERS;
	*identifyScore = match(&prepared, r, identifyRotation);
	return *identifyScore >= identifyThreshold ? GR_MATCH : GR_NOT_MATCH;
}

/* A threshold is a score, 1 to 100; a rotation tolerance is in degrees, 0 to 180. */
static int setParameters(int *threshold, int *rotation, int newThreshold, int newRotation, int context)
{
	if (newThreshold < 1 || newThreshold > 100 || newRotation < 0 || newRotation > 180 || context != 0)
		return GR_ERROR_PARAMETERS;
	*threshold = newThreshold;
	*rotation = newRotation;
	return GR_OK;
}

static int getParameters(int threshold, int rotation, int *outThreshold, int *outRotation, int context)
{
	if (outThreshold == NULL || outRotation == NULL || context != 0)
		return GR_ERROR_PARAMETERS;
	*outThreshold = threshold;
	*outRotation = rotation;
	return GR_OK;
}

int GrSetIdentifyParameters(int threshold, int rotationTolerance, int context)
{
	return setParameters(&identifyThreshold, &identifyRotation, threshold, rotationTolerance, context);
}

int GrSetVerifyParameters(int threshold, int rotationTolerance, int context)
{
	return setParameters(&verifyThreshold, &verifyRotation, threshold, rotationTolerance, context);
}

int GrGetIdentifyParameters(int *threshold, int *rotationTolerance, int context)
{
	return getParameters(identifyThreshold, identifyRotation, threshold, rotationTolerance, context);
}

int GrGetVerifyParameters(int *threshold, int *rotationTolerance, int context)
{
	return getParameters(verifyThreshold, verifyRotation, threshold, rotationTolerance, context);
}

/* Colours are Windows COLORREFs (0x00BBGGRR): minutiae, segments and inclinations, each unmatched
 * then matched. */
int GrSetBiometricDisplayColors(int minutiae, int minutiaeMatched, int segment, int segmentMatched, int inclination, int inclinationMatched)
{
	int given[6] = { minutiae, minutiaeMatched, segment, segmentMatched, inclination, inclinationMatched };
	for (int i = 0; i < 6; i++)
		if (given[i] < 0 || given[i] > 0xFFFFFF)
			return GR_ERROR_PARAMETERS;
	memcpy(colors, given, sizeof colors);
	return GR_OK;
}

static void drawLine(uint32_t *pixels, int width, int height, int x0, int y0, int x1, int y1, int color)
{
	int steps = abs(x1 - x0) > abs(y1 - y0) ? abs(x1 - x0) : abs(y1 - y0);
	uint32_t argb = 0xFF000000u | (color & 0xFF) << 16 | (color & 0xFF00) | (color >> 16 & 0xFF);
	for (int i = 0; i <= steps; i++)
	{
		int x = steps ? x0 + (x1 - x0) * i / steps : x0, y = steps ? y0 + (y1 - y0) * i / steps : y0;
		if (x >= 0 && x < width && y >= 0 && y < height)
			pixels[y * width + x] = argb;
	}
}

int GrBiometricDisplay(const char *tptQuery, const unsigned char *rawImage, int width, int height, int res, void *hdc, void **hBmp, int matchContext)
{
	const Template *t = readTemplate(tptQuery);
	const unsigned char *matched;
	static const unsigned char none[MAX_FEATURES];
	uint32_t *pixels;
	if (t == NULL || rawImage == NULL || width <= 0 || height <= 0 || hBmp == NULL || matchContext != 0)
		return GR_ERROR_PARAMETERS;
	/* The matched colours apply where this template is the query of the context's last match. */
	matched = lastSet && memcmp(t, &lastQuery, templateSize(t)) == 0 ? lastMatched : none;
	pixels = toArgb(rawImage, width, height);
	for (int i = 0; i < t->count; i++)
	{
		const Feature *f = &t->features[i];
		int nearest = -1, best = 0;
		for (int j = 0; j < t->count; j++)
		{
			int d = (f->x - t->features[j].x) * (f->x - t->features[j].x) + (f->y - t->features[j].y) * (f->y - t->features[j].y);
			if (j != i && (nearest < 0 || d < best))
				nearest = j, best = d;
		}
		if (nearest >= 0)
			drawLine(pixels, width, height, f->x, f->y, t->features[nearest].x, t->features[nearest].y, colors[2 + (matched[i] && matched[nearest])]);
	}
	for (int i = 0; i < t->count; i++)
	{
		const Feature *f = &t->features[i];
		int x = f->x, y = f->y, dx = (int)(10 * cos(f->angle * M_PI / 180)), dy = (int)(10 * sin(f->angle * M_PI / 180));
		drawLine(pixels, width, height, x, y, x + dx, y + dy, colors[4 + matched[i]]);
		drawLine(pixels, width, height, x - 2, y - 2, x + 2, y - 2, colors[matched[i]]);
		drawLine(pixels, width, height, x - 2, y + 2, x + 2, y + 2, colors[matched[i]]);
		drawLine(pixels, width, height, x - 2, y - 2, x - 2, y + 2, colors[matched[i]]);
		drawLine(pixels, width, height, x + 2, y - 2, x + 2, y + 2, colors[matched[i]]);
	}
	*hBmp = toBitmap(pixels, width, height);
	free(pixels);
	return *hBmp != NULL ? GR_OK : GR_ERROR_IMAGE;
}

/* Formats: 0 BMP, 1 JPEG, 2 PNG, 3 TIFF, written by libgdiplus's encoders. */
int GrCapSaveRawImageToFile(const unsigned char *rawImage, unsigned int width, unsigned int height, const char *fileName, int format)
{
	static const CLSID encoders[4] = {
		{ 0x557CF400, 0x1A04, 0x11D3, { 0x9A, 0x73, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } },
		{ 0x557CF401, 0x1A04, 0x11D3, { 0x9A, 0x73, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } },
		{ 0x557CF406, 0x1A04, 0x11D3, { 0x9A, 0x73, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } },
		{ 0x557CF405, 0x1A04, 0x11D3, { 0x9A, 0x73, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } } };
	uint32_t *pixels;
	uint16_t *name;
	void *bitmap;
	int result = GR_ERROR_IMAGE;
	if (rawImage == NULL || width == 0 || height == 0 || fileName == NULL || format < 0 || format > 3)
		return GR_ERROR_PARAMETERS;
	pixels = toArgb(rawImage, width, height);
	name = wide(fileName);
	if (GdipCreateBitmapFromScan0(width, height, width * 4, PixelFormat32bppARGB, pixels, &bitmap) == 0)
	{
		result = GdipSaveImageToFile(bitmap, name, &encoders[format], NULL) == 0 ? GR_OK : GR_ERROR_IMAGE;
		GdipDisposeImage(bitmap);
	}
	free(name);
	free(pixels);
	return result;
}

int GrGetGrFingerVersion(unsigned char *majorRelease, unsigned char *minorRelease)
{
	if (majorRelease == NULL || minorRelease == NULL)
		return GR_ERROR_PARAMETERS;
	*majorRelease = 1;
	*minorRelease = 0;
	return GR_OK;
}
