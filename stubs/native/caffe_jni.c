/* Stand-in for libcaffe_jni.so, the painting recognizer that can't be had here: the six functions that
 * NativePluginB binds. It finds the painting as bright pixels in an RGBA frame whose rows run from the bottom up. */
#include <stdio.h>

static int modelLoaded = 0;
static int threads = 1;
static int meanType = 0;
static char meanFile[4096];

#define BRIGHT 200

float addFloat(float a, float b)
{
    return a + b;
}

int loadModelForUnity(const char *modelPath, const char *weightsPath, int type)
{
    FILE *model = fopen(modelPath, "rb"), *weights = fopen(weightsPath, "rb");
    modelLoaded = model && weights;
    if (model)
        fclose(model);
    if (weights)
        fclose(weights);
    return modelLoaded ? 0 : -1;
}

void SetMeanWithMeanFileForUnity(const char *file, int type)
{
    snprintf(meanFile, sizeof meanFile, "%s", file);
    meanType = type;
}

static int isBright(const unsigned char *pixel)
{
    return (pixel[0] + pixel[1] + pixel[2]) / 3 >= BRIGHT;
}

/* Class 1, the painting, when bright pixels cover at least 1 % of the frame; 0, the background, else. */
void predictImageForUnity(unsigned char *imageBuffer, int width, int height, int k, int type, int *sceneID)
{
    int bright = 0;
    if (!modelLoaded) {
        sceneID[0] = -1;
        return;
    }
    for (int i = 0; i < width * height; i++)
        bright += isBright(imageBuffer + (size_t)i * 4);
    sceneID[0] = bright * 100 >= width * height ? 1 : 0;
}

/* rect: the bright pixels' bounding box as x, y, width, height in viewport units, then the share of it that is bright. */
void getConfidenceScoreForUnity(unsigned char *imageBuffer, int width, int height, int type, float *rect)
{
    int minX = width, minY = height, maxX = -1, maxY = -1, bright = 0;
    for (int y = 0; y < height; y++)
        for (int x = 0; x < width; x++)
            if (modelLoaded && isBright(imageBuffer + ((size_t)y * width + x) * 4)) {
                bright++;
                minX = x < minX ? x : minX;
                maxX = x > maxX ? x : maxX;
                minY = y < minY ? y : minY;
                maxY = y > maxY ? y : maxY;
            }
    for (int i = 0; i < 5; i++)
        rect[i] = 0;
    if (!bright)
        return;
    rect[0] = (float)minX / width;
    rect[1] = (float)minY / height;
    rect[2] = (float)(maxX - minX + 1) / width;
    rect[3] = (float)(maxY - minY + 1) / height;
    rect[4] = (float)bright / ((maxX - minX + 1) * (maxY - minY + 1));
}

void setNumThreadsForUnity(int num_threads)
{
    threads = num_threads;
}
