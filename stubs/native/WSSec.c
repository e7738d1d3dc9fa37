/* Stand-in for the IxroDor sign-in library WSSec.dll: only the calls WSImport makes.
   The login comes from IXRODOR_SERVER, IXRODOR_DATABASE, IXRODOR_USER and IXRODOR_PASSWORD;
   with any of them unset there is no login. */
#include <stdlib.h>
#include <string.h>

#include "LoginDataStruct.h"

static int copy_setting(char *field, const char *name)
{
    const char *value = getenv(name);
    memset(field, 0, 32);
    if (value == NULL)
        return 0;
    strncpy(field, value, 31);
    return 1;
}

int GetLoginInfo(LoginDataStruct *login)
{
    int ok = copy_setting(login->Server, "IXRODOR_SERVER");
    ok &= copy_setting(login->Database, "IXRODOR_DATABASE");
    ok &= copy_setting(login->UserName, "IXRODOR_USER");
    ok &= copy_setting(login->Password, "IXRODOR_PASSWORD");
    if (!ok)
        memset(login, 0, sizeof(*login));
    return ok;
}

int WSLogin(LoginDataStruct *login, void *hWnd, int bChangeLogin)
{
    return GetLoginInfo(login);
}
