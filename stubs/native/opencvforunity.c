/* Stand-in for the native OpenCV for Unity library (libopencvforunity): the four entry points
 * that BackgroundSubtractorMOG2 imports. Each constructor returns a fresh heap object holding
 * its parameters and counts it live; delete frees it. opencvforunity_live_count tells how many
 * are live, so a host can check that every subtractor is released. */
#include <stdlib.h>
#include <stdatomic.h>

typedef struct {
	int history;
	float var_threshold;
	int shadow_detection;
} background_subtractor_mog2;

static atomic_int live_count;

static void *create(int history, float var_threshold, int shadow_detection)
{
	background_subtractor_mog2 *self = malloc(sizeof *self);
	if (!self)
		return NULL;
	self->history = history;
	self->var_threshold = var_threshold;
	self->shadow_detection = shadow_detection;
	atomic_fetch_add(&live_count, 1);
	return self;
}

/* OpenCV's defaults: history 500, varThreshold 16, shadow detection on. */
void *video_BackgroundSubtractorMOG2_BackgroundSubtractorMOG2_10(void)
{
	return create(500, 16.0f, 1);
}

/* bShadowDetection comes as a 4-byte int: the default marshalling of a C# bool. */
void *video_BackgroundSubtractorMOG2_BackgroundSubtractorMOG2_11(int history, float var_threshold, int shadow_detection)
{
	return create(history, var_threshold, shadow_detection);
}

void *video_BackgroundSubtractorMOG2_BackgroundSubtractorMOG2_12(int history, float var_threshold)
{
	return create(history, var_threshold, 1);
}

void video_BackgroundSubtractorMOG2_delete(void *self)
{
	if (!self)
		return;
	free(self);
	atomic_fetch_sub(&live_count, 1);
}

int opencvforunity_live_count(void)
{
	return atomic_load(&live_count);
}
