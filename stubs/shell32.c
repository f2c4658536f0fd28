/*
 * Stand-in for shell32.dll's ShellExecute, a Windows component: prints the verb and the path it
 * was asked to open and returns a value above 32, as the shell does on success.
 */
#include <stdio.h>

void *ShellExecute(void *hwnd, const char *operation, const char *file, const char *parameters,
                   const char *directory, int show)
{
    printf("%s %s\n", operation, file);
    fflush(stdout);
    return (void *)33;
}
