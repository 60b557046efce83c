/* Stand-in for the maker's native licence library Desktop.Tech.Register.KeyCheck.dll (not to be had): it refuses every licence, keeps a saved licence in a file, and deletes that file on DeleteLicense. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#ifdef _WIN32
#include <direct.h>
#define EXPORT __declspec(dllexport)
#define MAKE_DIR(p) _mkdir(p)
#define SEP "\\"
#else
#define EXPORT __attribute__((visibility("default")))
#define MAKE_DIR(p) mkdir(p, 0700)
#define SEP "/"
#endif

/* The application's folder under the user's application data: %APPDATA% on Windows, else the XDG config folder. */
static void license_folder(char *out, size_t size)
{
    const char *base = getenv("APPDATA");
    if (base == NULL || *base == '\0')
        base = getenv("XDG_CONFIG_HOME");
    if (base == NULL || *base == '\0') {
        const char *home = getenv("HOME");
        snprintf(out, size, "%s" SEP ".config" SEP "DesktopOrganizer", home != NULL ? home : ".");
        return;
    }
    snprintf(out, size, "%s" SEP "DesktopOrganizer", base);
}

static void license_file(char *out, size_t size)
{
    char folder[4096];
    license_folder(folder, sizeof folder);
    snprintf(out, size, "%s" SEP "License.dat", folder);
}

/* The licence check: this stand-in can't verify the maker's licences, so it refuses every one. */
EXPORT int InstallationHasValidLicense(const char *value)
{
    (void)value;
    return 0;
}

/* Keeps the licence the licence server handed out in the licence file. */
EXPORT void SaveLicenseOnComputer(const char *licenseHash)
{
    char folder[4096], path[4200];
    FILE *file;
    license_folder(folder, sizeof folder);
    MAKE_DIR(folder);
    license_file(path, sizeof path);
    file = fopen(path, "wb");
    if (file == NULL)
        return;
    if (licenseHash != NULL)
        fputs(licenseHash, file);
    fclose(file);
}

EXPORT void DeleteLicense(void)
{
    char path[4200];
    license_file(path, sizeof path);
    remove(path);
}

/* A plain stand-in: no path is known under the cursor, so the caller's buffer gets an empty path. */
EXPORT void GetPathUnderCursor(char *output)
{
    if (output != NULL)
        output[0] = '\0';
}
