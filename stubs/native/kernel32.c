/* Stand-in for the two Windows kernel32 profile-string calls that WSCommon's IniFile makes.
   Strings come as UTF-16 (CharSet.Unicode); the INI file is kept as UTF-8 text. Sections and
   keys match in any case. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

typedef uint16_t wchar16;

/* UTF-16 to a new UTF-8 string; NULL stays NULL. */
static char *to_utf8(const wchar16 *text)
{
    size_t n = 0, at = 0;
    char *out;
    if (text == NULL)
        return NULL;
    while (text[n])
        n++;
    out = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++)
    {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        if (c < 0x80)
            out[at++] = (char)c;
        else if (c < 0x800)
        {
            out[at++] = (char)(0xC0 | (c >> 6));
            out[at++] = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            out[at++] = (char)(0xE0 | (c >> 12));
            out[at++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[at++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            out[at++] = (char)(0xF0 | (c >> 18));
            out[at++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[at++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[at++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[at] = 0;
    return out;
}

/* UTF-8 into a UTF-16 buffer of size units, cut to fit; returns the units written. */
static int to_utf16(const char *text, wchar16 *out, int size)
{
    const unsigned char *s = (const unsigned char *)text;
    int at = 0;
    if (size <= 0)
        return 0;
    while (*s && at < size - 1)
    {
        uint32_t c = *s++;
        if (c >= 0xF0) { c = ((c & 0x07) << 18) | ((s[0] & 0x3F) << 12) | ((s[1] & 0x3F) << 6) | (s[2] & 0x3F); s += 3; }
        else if (c >= 0xE0) { c = ((c & 0x0F) << 12) | ((s[0] & 0x3F) << 6) | (s[1] & 0x3F); s += 2; }
        else if (c >= 0xC0) { c = ((c & 0x1F) << 6) | (s[0] & 0x3F); s += 1; }
        if (c >= 0x10000)
        {
            if (at + 2 > size - 1)
                break;
            c -= 0x10000;
            out[at++] = (wchar16)(0xD800 + (c >> 10));
            c = 0xDC00 + (c & 0x3FF);
        }
        out[at++] = (wchar16)c;
    }
    out[at] = 0;
    return at;
}

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = 0;
    return s;
}

/* The file's lines, each a malloc'd string; count in *n. */
static char **read_lines(const char *path, int *n)
{
    char **lines = NULL, buffer[4096];
    FILE *f = fopen(path, "r");
    *n = 0;
    if (f == NULL)
        return NULL;
    while (fgets(buffer, sizeof(buffer), f))
    {
        buffer[strcspn(buffer, "\r\n")] = 0;
        lines = realloc(lines, sizeof(char *) * (*n + 1));
        lines[(*n)++] = strdup(buffer);
    }
    fclose(f);
    return lines;
}

static void free_lines(char **lines, int n)
{
    for (int i = 0; i < n; i++)
        free(lines[i]);
    free(lines);
}

/* Whether the line is a section header "[name]" naming section (any section when NULL). */
static int is_section(const char *line, const char *section)
{
    char copy[4096], *t, *close;
    strncpy(copy, line, sizeof(copy) - 1);
    copy[sizeof(copy) - 1] = 0;
    t = trim(copy);
    if (*t != '[' || (close = strchr(t, ']')) == NULL)
        return 0;
    *close = 0;
    return section == NULL || strcasecmp(trim(t + 1), section) == 0;
}

/* The key of a "key=value" line matching key; *value points at its value. */
static int is_key(char *line, const char *key, char **value)
{
    char *eq = strchr(line, '='), saved;
    int match;
    if (eq == NULL || *trim(line) == ';')
        return 0;
    saved = *eq;
    *eq = 0;
    {
        char copy[4096];
        strncpy(copy, line, sizeof(copy) - 1);
        copy[sizeof(copy) - 1] = 0;
        match = strcasecmp(trim(copy), key) == 0;
    }
    *eq = saved;
    *value = eq + 1;
    return match;
}

int GetPrivateProfileString(const wchar16 *section, const wchar16 *key, const wchar16 *def,
                            wchar16 *retVal, int size, const wchar16 *filePath)
{
    char *s = to_utf8(section), *k = to_utf8(key), *path = to_utf8(filePath), *value = NULL, *found = NULL;
    int n = 0, in_section = 0, copied;
    char **lines = path ? read_lines(path, &n) : NULL;
    for (int i = 0; i < n && found == NULL && s && k; i++)
    {
        if (is_section(lines[i], NULL))
            in_section = is_section(lines[i], s);
        else if (in_section && is_key(lines[i], k, &value))
            found = trim(value);
    }
    if (found != NULL)
        copied = to_utf16(found, retVal, size);
    else
    {
        char *d = to_utf8(def);
        copied = to_utf16(d ? d : "", retVal, size);
        free(d);
    }
    free_lines(lines, n);
    free(s);
    free(k);
    free(path);
    return copied;
}

/* Writes key=value into the section; a NULL value removes the key, a NULL key the section. */
int64_t WritePrivateProfileString(const wchar16 *section, const wchar16 *key, const wchar16 *val, const wchar16 *filePath)
{
    char *s = to_utf8(section), *k = to_utf8(key), *v = to_utf8(val), *path = to_utf8(filePath), *value;
    int n = 0, in_section = 0, written = 0;
    char **lines;
    FILE *f;
    if (s == NULL || path == NULL)
        return 0;
    lines = read_lines(path, &n);
    if ((f = fopen(path, "w")) == NULL)
        return 0;
    for (int i = 0; i < n; i++)
    {
        if (is_section(lines[i], NULL))
        {
            if (in_section && !written && k && v)
            {
                fprintf(f, "%s=%s\n", k, v);
                written = 1;
            }
            in_section = is_section(lines[i], s);
            if (in_section && k == NULL)
                continue;
        }
        else if (in_section && k == NULL)
            continue;
        else if (in_section && is_key(lines[i], k, &value))
        {
            if (v != NULL && !written)
                fprintf(f, "%s=%s\n", k, v);
            written = 1;
            continue;
        }
        fprintf(f, "%s\n", lines[i]);
    }
    if (!written && k && v)
    {
        if (!in_section)
            fprintf(f, "[%s]\n", s);
        fprintf(f, "%s=%s\n", k, v);
    }
    fclose(f);
    free_lines(lines, n);
    free(s);
    free(k);
    free(v);
    free(path);
    return 1;
}
