/* Stand-in for the sound device library YamSounddx.dll. There is no sound device here: it keeps
 * the names of the loaded files, says every sound is stopped so that waits end, and writes what
 * it is asked to play, stop or set to standard error. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_SOUNDS 1024

static char *names[MAX_SOUNDS];

static const char *name_of(int id)
{
    if (id < 0 || id >= MAX_SOUNDS || names[id] == NULL) {
        return "";
    }
    return names[id];
}

int InitSoundDx(void *window, int option)
{
    fprintf(stderr, "sound: init %d\n", option);
    return 1;
}

long long LoadSoundDx(const char *file, int id, int slot)
{
    if (id < 0 || id >= MAX_SOUNDS) {
        return -1;
    }
    free(names[id]);
    names[id] = strdup(file);
    fprintf(stderr, "sound: load %d %s (slot %d)\n", id, file, slot);
    return id;
}

int PlaySoundDx(int id)
{
    fprintf(stderr, "sound: play %d %s\n", id, name_of(id));
    return id;
}

int PlaySoundLoopDx(int id)
{
    fprintf(stderr, "sound: loop %d %s\n", id, name_of(id));
    return id;
}

long long PlayStopDx(int id)
{
    fprintf(stderr, "sound: stop %d %s\n", id, name_of(id));
    return id;
}

long long PlayStopLoopDx(int id)
{
    fprintf(stderr, "sound: stop loop %d %s\n", id, name_of(id));
    return id;
}

void PlayClearDx(void)
{
    for (int i = 0; i < MAX_SOUNDS; i++) {
        free(names[i]);
        names[i] = NULL;
    }
    fprintf(stderr, "sound: clear\n");
}

int PlayGetStatusDx(int id)
{
    return 0;
}

void PlayPanDx(int id, int value)
{
    fprintf(stderr, "sound: pan %d %d\n", id, value);
}

void PlayVolumeDx(int id, int value)
{
    fprintf(stderr, "sound: volume %d %d\n", id, value);
}

void PlayPitchDx(int id, int value)
{
    fprintf(stderr, "sound: pitch %d %d\n", id, value);
}

void ChgSoundSeiteki(void)
{
    fprintf(stderr, "sound: change\n");
}

void SetCutVoice(int value)
{
    fprintf(stderr, "sound: cut voice %d\n", value);
}
