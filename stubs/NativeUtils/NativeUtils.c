/* Stand-in for the game's native plugin NativeUtils: the asset bundles here are plain placeholder files, so
   decoding hands the bytes back unchanged. */
#include <string.h>

void *DecodeBytes(void *origin, int length, void *outData)
{
    memcpy(outData, origin, (size_t)length);
    return outData;
}
