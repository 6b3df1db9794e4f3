/* Stand-in for the HMI host's alarm-text translation library (LangDll.DLL), built as a shared
 * library of that name for Mono's P/Invoke. It translates from the translation file the host names
 * (IAlarmClientConsumer.GetAlarmTranslationFilePath, or <app>\<LCID>\XY_<LCID>_AlarmComment.xml):
 * one entry a line, <Text Id="alarm id or tag" Default="text in the default language">translation</Text>.
 * Without a host installation (the calls that take no file) nothing is translated. */
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>

/* Copies the attribute name="..." of line into out; 0 when the line has none. */
static int attribute(const char *line, const char *name, char *out, size_t size)
{
    char key[64];
    snprintf(key, sizeof key, " %s=\"", name);
    const char *start = strstr(line, key);
    if (!start) return 0;
    start += strlen(key);
    const char *end = strchr(start, '"');
    if (!end || (size_t)(end - start) >= size) return 0;
    memcpy(out, start, end - start);
    out[end - start] = 0;
    return 1;
}

/* Writes UTF-8 text as UTF-16 into the caller's buffer of 512 characters. */
static void to_utf16(const char *text, size_t length, uint16_t *out)
{
    size_t n = 0;
    for (size_t i = 0; i < length && n < 511; n++) {
        unsigned char c = (unsigned char)text[i];
        if (c < 0x80) { out[n] = c; i += 1; }
        else if ((c & 0xE0) == 0xC0 && i + 1 < length) { out[n] = ((c & 0x1F) << 6) | (text[i + 1] & 0x3F); i += 2; }
        else if (i + 2 < length) { out[n] = ((c & 0x0F) << 12) | ((text[i + 1] & 0x3F) << 6) | (text[i + 2] & 0x3F); i += 3; }
        else break;
    }
    out[n] = 0;
}

/* Finds the entry whose attribute (Id or Default) equals value, ignoring case. */
static int lookup(const char *file, const char *attr, const char *value, uint16_t *out)
{
    char line[2048], found[1024];
    FILE *f = file ? fopen(file, "r") : NULL;
    if (!f || !value) { if (f) fclose(f); return 0; }
    int ok = 0;
    while (!ok && fgets(line, sizeof line, f)) {
        if (!attribute(line, attr, found, sizeof found) || strcasecmp(found, value) != 0) continue;
        const char *text = strstr(line, "\">");
        const char *end = strstr(line, "</Text>");
        if (text && end && end > text) { to_utf16(text + 2, end - text - 2, out); ok = 1; }
    }
    fclose(f);
    return ok;
}

int LoadAlmCmtDictionaryFile(const char *filename, int defaultId, int localeId)
{
    FILE *f = fopen(filename, "r");
    if (f) fclose(f);
    return f != NULL;
}

int GetAlmCommentTranslation(const char *uniqueId, int localeId, const char *filename, uint16_t *val)
{
    return lookup(filename, "Id", uniqueId, val);
}

int GetGalaxyAlmCommentTranslationByFile(const char *file, const char *uniqueId, int localeId,
    const char *provider, const char *group, uint16_t *val)
{
    return lookup(file, "Id", uniqueId, val);
}

int GetAlmDefaultStringTranslationByFile(const char *file, const char *text, int localeId,
    const char *provider, const char *group, uint16_t *val)
{
    return lookup(file, "Default", text, val);
}

int GetGalaxyAlmCommentTranslation(const char *uniqueId, int localeId, const char *provider, const char *group, uint16_t *val)
{
    return 0;
}

int GetAlmDefaultStringTranslation(const char *text, int localeId, const char *provider, const char *group, uint16_t *val)
{
    return 0;
}
