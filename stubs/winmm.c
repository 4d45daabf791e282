/* Stand-in for Windows' winmm.dll wave-out volume, which these machines lack: it holds the
   level, starting at full; waveOutSetVolume stores it and tells of each change on stderr. */
#include <stdio.h>

static unsigned int level = 0xFFFFFFFF;

int waveOutGetVolume(void *hwo, unsigned int *volume)
{
    *volume = level;
    return 0;
}

int waveOutSetVolume(void *hwo, unsigned int volume)
{
    if (volume != level)
        fprintf(stderr, "winmm: volume %u\n", volume);
    level = volume;
    return 0;
}
