/* Stand-in for the host program's native FeaturesBridge.DLL: answers from the same company file
   as the ProxyToQb stand-in, the path in COMPANY_FILE, one Name=Value a line, the last line of a
   name winning. Strings handed back are malloc'd; Mono frees them. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <uchar.h>

/* The value of the last line named prefix followed by suffix, malloc'd, or NULL. */
static char *lookup(const char *prefix, const char *suffix)
{
    const char *path = getenv("COMPANY_FILE");
    FILE *file = path ? fopen(path, "r") : NULL;
    size_t prefixLength = strlen(prefix), suffixLength = strlen(suffix), size = 0;
    char *line = NULL, *value = NULL;
    if (!file)
    {
        return NULL;
    }
    while (getline(&line, &size, file) != -1)
    {
        char *rest = line + prefixLength + suffixLength;
        line[strcspn(line, "\r\n")] = 0;
        if (strncmp(line, prefix, prefixLength) == 0 && strncmp(line + prefixLength, suffix, suffixLength) == 0
            && *rest == '=')
        {
            free(value);
            value = strdup(rest + 1);
        }
    }
    free(line);
    fclose(file);
    return value;
}

static char *lookupOrEmpty(const char *prefix, const char *suffix)
{
    char *value = lookup(prefix, suffix);
    return value ? value : strdup("");
}

static size_t convert(const char *to, const char *from, char *in, size_t inBytes, char *out, size_t outBytes)
{
    iconv_t cd = iconv_open(to, from);
    size_t left = outBytes;
    iconv(cd, &in, &inBytes, &out, &left);
    iconv_close(cd);
    return outBytes - left;
}

/* A BSTR as Mono holds it: a 4-byte byte count, then the UTF-16 text and a terminating zero. */
static char16_t *toBstr(char *text)
{
    size_t length = strlen(text);
    char *block = malloc(4 + 2 * length + 2);
    uint32_t bytes = convert("UTF-16LE", "UTF-8", text, length, block + 4, 2 * length);
    memcpy(block, &bytes, 4);
    block[4 + bytes] = block[5 + bytes] = 0;
    return (char16_t *)(block + 4);
}

static char *fromBstr(const char16_t *bstr)
{
    size_t units = 0;
    while (bstr && bstr[units])
    {
        units++;
    }
    char *text = calloc(3 * units + 1, 1);
    convert("UTF-8", "UTF-16LE", (char *)bstr, 2 * units, text, 3 * units);
    return text;
}

/* Sets *result to the value of the line named prefix followed by suffix, freeing the BSTR it
   held, as a callee does with an in-out BSTR; 0 when there is no such line. */
static int answer(const char *prefix, const char *suffix, char16_t **result)
{
    char *value = lookup(prefix, suffix);
    if (!value)
    {
        return 0;
    }
    if (*result)
    {
        free((char *)*result - 4);
    }
    *result = toBstr(value);
    free(value);
    return 1;
}

char *GetAccountsAsJson(const char *accountTypes)
{
    return lookupOrEmpty("Accounts.", accountTypes);
}

char *GetPSID(void)
{
    return lookupOrEmpty("PSID", "");
}

void SetCompanyPreferences_String(const char *prefName, const char *prefValue)
{
    const char *path = getenv("COMPANY_FILE");
    FILE *file = path ? fopen(path, "r+") : NULL;
    if (file)
    {
        fseek(file, 0, SEEK_END);
        fprintf(file, "Pref.%s=%s\n", prefName, prefValue);
        fclose(file);
    }
}

int GetFactsForFundingSupport(char16_t **retCustomerId)
{
    return answer("FactsForFundingSupport", "", retCustomerId);
}

int GetLoanEligibilityDetails(char16_t **retEligibilityDetails)
{
    return answer("LoanEligibilityDetails", "", retEligibilityDetails);
}

int GetPPPForgivenessFTEDetails(const char16_t *parameter, char16_t **retPPPForgivenessFTEDetail)
{
    char *name = fromBstr(parameter);
    int found = answer("PPPForgivenessFTEDetails.", name, retPPPForgivenessFTEDetail);
    free(name);
    return found;
}
