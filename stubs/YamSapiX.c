/* Stand-in for the screen-reader library YamSapiX.dll. No screen reader runs here: every check
 * answers false, the serial check always refuses, and ReadMessage writes its text to standard
 * error. */
#include <stdio.h>

int Init(const char *option)
{
    return 1;
}

int Init2(const char *option)
{
    return 1;
}

int SerialChkDx(const char *serial)
{
    return 0;
}

void Release(void)
{
}

void ReadMessage(int index, const char *text)
{
    fprintf(stderr, "speech: %s\n", text);
}

void BrailMessage(int index, const char *text)
{
    fprintf(stderr, "braille: %s\n", text);
}

void StopMessage(int index)
{
}

int ChkPcTalker(void) { return 0; }
int ChkXPReader(void) { return 0; }
int ChkFocusTalk(void) { return 0; }
int ChkCatWalk(void) { return 0; }
int ChkNVDA(void) { return 0; }
