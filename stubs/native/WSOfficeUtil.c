/* Stand-in for the IxroDor host library WSOfficeUtil.dll: only the call WSImport makes.
   The host's common libraries are not on this machine, so there is nothing to load. */

int LoadWSCommonLibraries(void)
{
    return 1;
}
