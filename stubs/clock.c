/*
 * Stand-in for the PC clock: kernel32's SetSystemTime and SetLocalTime, which the service calls
 * through SystemTime.cs. Built off Windows into bin/libIxteNoClock.so, which the service's config
 * maps kernel32.dll to. Each call appends one line to the file named by IXTENO_CLOCK_LOG (the
 * call's name and the time as yyyy-MM-dd HH:mm:ss.fff) and returns success; the machine's clock
 * is never changed.
 */
#include <stdio.h>
#include <stdlib.h>

/* The SYSTEMTIME layout of SystemTime.cs: eight 16-bit fields. */
typedef struct
{
    unsigned short Year, Month, DayOfWeek, Day, Hour, Minute, Second, Milliseconds;
} SYSTEMTIME;

static int Record(const char *call, const SYSTEMTIME *time)
{
    const char *path = getenv("IXTENO_CLOCK_LOG");
    FILE *file = path != NULL ? fopen(path, "a") : NULL;

    if (file != NULL)
    {
        fprintf(file, "%s %04u-%02u-%02u %02u:%02u:%02u.%03u\n", call, time->Year, time->Month, time->Day,
                time->Hour, time->Minute, time->Second, time->Milliseconds);
        fclose(file);
    }
    return 1;
}

int SetSystemTime(const SYSTEMTIME *time)
{
    return Record("SetSystemTime", time);
}

int SetLocalTime(const SYSTEMTIME *time)
{
    return Record("SetLocalTime", time);
}
