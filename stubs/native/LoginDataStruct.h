/* Stand-in for the IxroDor host DLLs: the LoginDataStruct they are handed, four inline buffers of
   32 chars (Mono marshals ByValTStr as UTF-8 here). */
typedef struct
{
    char Server[32];
    char Database[32];
    char UserName[32];
    char Password[32];
} LoginDataStruct;
