/* Stand-in for libHiARSlam.so, the SLAM library that can't be had here: the eight functions that NativePlugin
 * binds, with the same layouts. A frame with texture tracks, with the rotation of the IMU angles; a flat one is lost. */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>

typedef struct { int width, height; float fx, fy, cx, cy, k1, k2, k3, p1, p2; } hiarSlamCameraIntrinsics;
typedef struct { unsigned char *data; int width, height, format; } hiarSlamImage;
typedef struct { float pSensor[12]; float pAngles[3]; } hiarSlamImuData;
typedef struct { int state; float poseArray_CV[16]; } HiarSlamPose;
typedef struct { unsigned int major, minor, patch, build; } HiarSlamVersion;
typedef struct { int initType, slamMode, started; hiarSlamCameraIntrinsics intrinsics; } Slam;

enum { WAIT_FOR_RECOG_IMAGE = 0, START = 1, SUCCESSFUL = 2, LOST = 3 };
#define TEXTURE_DEVIATION 10.0

int hiarSlamCreate(int initType, const char *filePath, int slamMode, hiarSlamCameraIntrinsics *ins, void **slam)
{
    char path[4096];
    snprintf(path, sizeof path, "%s/HiARVoc.dat", filePath);
    FILE *vocabulary = fopen(path, "rb");
    if (!vocabulary)
        return -1;
    fclose(vocabulary);
    Slam *s = calloc(1, sizeof *s);
    s->initType = initType;
    s->slamMode = slamMode;
    s->intrinsics = *ins;
    *slam = s;
    return 0;
}

/* Bytes a pixel by HiarSlamImageFormat: gray and NV21 (its Y plane) 1, the BGR and RGB forms 3, the rest 4. */
static double greyDeviation(const hiarSlamImage *image)
{
    static const int channels[] = { 1, 1, 3, 4, 3, 4, 3, 4, 3, 4 };
    int step = channels[image->format], n = image->width * image->height;
    double sum = 0, squares = 0;
    for (int i = 0; i < n; i++) {
        const unsigned char *p = image->data + (size_t)i * step;
        double grey = step == 1 ? p[0] : (p[0] + p[1] + p[2]) / 3.0;
        sum += grey;
        squares += grey * grey;
    }
    double mean = sum / n;
    return sqrt(squares / n - mean * mean);
}

/* World to camera, row-major as OpenCV's: the transpose of the camera's rotation Ry * Rx * Rz, in degrees. */
static void poseFromAngles(const float *angles, float *pose)
{
    double x = angles[0] * M_PI / 180, y = angles[1] * M_PI / 180, z = angles[2] * M_PI / 180;
    double cx = cos(x), sx = sin(x), cy = cos(y), sy = sin(y), cz = cos(z), sz = sin(z);
    double r[3][3] = {
        { cy * cz + sy * sx * sz, -cy * sz + sy * sx * cz, sy * cx },
        { cx * sz, cx * cz, -sx },
        { -sy * cz + cy * sx * sz, sy * sz + cy * sx * cz, cy * cx },
    };
    for (int i = 0; i < 16; i++)
        pose[i] = i == 15;
    for (int row = 0; row < 3; row++)
        for (int col = 0; col < 3; col++)
            pose[row * 4 + col] = (float)r[col][row];
}

int hiarSlamProcessFrame(void *slam, hiarSlamImage *image, hiarSlamImuData *imu, HiarSlamPose *pose)
{
    Slam *s = slam;
    if (!s || !image->data || image->width <= 0 || image->height <= 0)
        return -1;
    if (greyDeviation(image) > TEXTURE_DEVIATION) {
        pose->state = s->started ? SUCCESSFUL : START;
        s->started = 1;
        if (pose->state == SUCCESSFUL)
            poseFromAngles(imu->pAngles, pose->poseArray_CV);
    } else {
        pose->state = s->started ? LOST : WAIT_FOR_RECOG_IMAGE;
    }
    return 0;
}

int hiarSlamDestroy(void *slam)
{
    free(slam);
    return 0;
}

/* The GL projection, column-major, of a pinhole camera. */
int hiarSlamConvertCameraIntrinsicsToGL(float nearPlane, float farPlane, hiarSlamCameraIntrinsics *in, float *projectMatrixGL)
{
    for (int i = 0; i < 16; i++)
        projectMatrixGL[i] = 0;
    projectMatrixGL[0] = 2 * in->fx / in->width;
    projectMatrixGL[5] = 2 * in->fy / in->height;
    projectMatrixGL[8] = 1 - 2 * in->cx / in->width;
    projectMatrixGL[9] = 2 * in->cy / in->height - 1;
    projectMatrixGL[10] = -(farPlane + nearPlane) / (farPlane - nearPlane);
    projectMatrixGL[11] = -1;
    projectMatrixGL[14] = -2 * farPlane * nearPlane / (farPlane - nearPlane);
    return 0;
}

/* OpenCV's axes (y down, z forward), row-major, to GL's (y up, z backward), column-major. */
int hiarSlamConvertCameraExtrinsicsToGL(float *extrinsics, float *posArray)
{
    for (int row = 0; row < 4; row++)
        for (int col = 0; col < 4; col++)
            posArray[col * 4 + row] = (row == 1 || row == 2 ? -1 : 1) * extrinsics[row * 4 + col];
    return 0;
}

int hiarSlamGetVersion(HiarSlamVersion *version)
{
    version->major = 1;
    version->minor = 0;
    version->patch = 0;
    version->build = 0;
    return 0;
}

int hiarSlamSaveAreaDesc(void *slam, const char *savePath)
{
    Slam *s = slam;
    FILE *file = s ? fopen(savePath, "w") : NULL;
    if (!file)
        return -1;
    fprintf(file, "initType %d\nslamMode %d\nstarted %d\n", s->initType, s->slamMode, s->started);
    fclose(file);
    return 0;
}

/* The stand-in phone's camera: 640 x 480 with a 60 degree vertical view. */
int hiarSlamGetSystemCameraIntrinsics(int index, hiarSlamCameraIntrinsics *intrinsics)
{
    if (index != 0)
        return -1;
    hiarSlamCameraIntrinsics camera = { 640, 480, 415.69f, 415.69f, 320, 240, 0, 0, 0, 0, 0 };
    *intrinsics = camera;
    return 0;
}
