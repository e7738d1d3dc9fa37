/* Stand-in for the IxroDor parsing library WSParse.dll: only the calls the importer makes.
   It reaches the same MariaDB database as the SQL Server stand-in, with the login it is handed
   (MARIADB_HOST, default localhost, and MARIADB_PORT say where MariaDB is). The duplicate dialog
   of prompt mode is answered from IXRODOR_DUP_ANSWER: insert, skip or cancel. */
#include <ctype.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <mysql.h>
#include "LoginDataStruct.h"

/* The structs as Mono marshals them here: Pack=1, TCHAR buffers of UTF-8 chars. */
#pragma pack(push, 1)
typedef struct
{
    char Honorific[20];
    char First[80];
    char Middle[80];
    char Last[80];
    char Addr1[250];
    char Addr2[250];
    char City[60];
    char State[80];
    char Zip[20];
    char Email[254];
} NameAddr;

typedef struct
{
    char szKW[65];
    char szCat[33];
    int nThisHitCount;
    int nSynHitCount;
} KWResults;
#pragma pack(pop)

static MYSQL *db;

int WSParseLogin(LoginDataStruct *login)
{
    const char *host = getenv("MARIADB_HOST"), *port = getenv("MARIADB_PORT");
    if (db != NULL)
        mysql_close(db);
    db = mysql_init(NULL);
    if (mysql_real_connect(db, host ? host : "localhost", login->UserName, login->Password, login->Database,
                           port ? (unsigned)atoi(port) : 0, NULL, 0) == NULL)
    {
        mysql_close(db);
        db = NULL;
        return 1;
    }
    return 0;
}

int CloseWSParseDLL(void)
{
    if (db != NULL)
        mysql_close(db);
    db = NULL;
    return 0;
}

int GetWinRunDefaults(void *impDoc)
{
    return 0;
}

static void bind_text(MYSQL_BIND *bind, char *text, unsigned long *length)
{
    *length = strlen(text);
    bind->buffer_type = MYSQL_TYPE_STRING;
    bind->buffer = text;
    bind->buffer_length = *length;
    bind->length = length;
}

/* The number of PERSONS rows with the name's first and last name, in any case. */
int CheckForDuplicatesSimple(NameAddr *name, int mode, int *actionTaken, void *impDoc)
{
    const char *sql = "SELECT COUNT(*) FROM PERSONS WHERE UPPER(COALESCE(FIRSTNAME, '')) = UPPER(?) AND UPPER(LASTNAME) = UPPER(?)";
    MYSQL_BIND params[2], result[1];
    unsigned long lengths[2];
    long long count = -1;
    const char *answer = getenv("IXRODOR_DUP_ANSWER");
    MYSQL_STMT *stmt;

    if (db == NULL || (stmt = mysql_stmt_init(db)) == NULL)
        return -1;
    memset(params, 0, sizeof(params));
    memset(result, 0, sizeof(result));
    bind_text(&params[0], name->First, &lengths[0]);
    bind_text(&params[1], name->Last, &lengths[1]);
    result[0].buffer_type = MYSQL_TYPE_LONGLONG;
    result[0].buffer = &count;
    if (mysql_stmt_prepare(stmt, sql, strlen(sql)) || mysql_stmt_bind_param(stmt, params) ||
        mysql_stmt_execute(stmt) || mysql_stmt_bind_result(stmt, result) || mysql_stmt_fetch(stmt))
        count = -1;
    mysql_stmt_close(stmt);

    /* Prompt mode: the host asks the user to insert, skip or cancel. */
    if (mode == 6 && count > 0 && answer != NULL)
    {
        if (strcasecmp(answer, "insert") == 0)
            *actionTaken = 0;
        else if (strcasecmp(answer, "skip") == 0)
            *actionTaken = 1;
        else if (strcasecmp(answer, "cancel") == 0)
            *actionTaken = 2;
    }
    return (int)count;
}

/* How often the keyword stands in the text as a whole word, in any case. */
static int count_hits(const char *text, const char *keyword)
{
    size_t length = strlen(keyword);
    int hits = 0;
    const char *at;
    if (length == 0)
        return 0;
    for (at = text; *at; at++)
        if (strncasecmp(at, keyword, length) == 0 &&
            (at == text || !isalnum((unsigned char)at[-1])) && !isalnum((unsigned char)at[length]))
            hits++;
    return hits;
}

/* Fills kwResults with the KEYDICT keywords found in the text, up to kwMax, and empties the
   slots past them; no synonyms. */
int GetKWsFromText(const char *text, KWResults *kwResults, int kwMax, int *kwCount,
                   void *synResults, int synMax, int *synCount)
{
    MYSQL_RES *rows;
    MYSQL_ROW row;
    *kwCount = 0;
    *synCount = 0;
    memset(kwResults, 0, kwMax * sizeof(*kwResults));
    if (db == NULL || text == NULL || mysql_query(db, "SELECT KW FROM KEYDICT") || (rows = mysql_store_result(db)) == NULL)
        return 0;
    while ((row = mysql_fetch_row(rows)) != NULL && *kwCount < kwMax)
    {
        int hits = row[0] ? count_hits(text, row[0]) : 0;
        if (hits > 0)
        {
            KWResults *result = &kwResults[(*kwCount)++];
            strncpy(result->szKW, row[0], sizeof(result->szKW) - 1);
            result->nThisHitCount = hits;
        }
    }
    mysql_free_result(rows);
    return *kwCount;
}
