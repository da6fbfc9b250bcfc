/* Stand-in for the native aeroStyle-dll.dll (product style / licence check), which can't be had.
   Every check fails: the out buffers stay as the caller filled them and each call returns 0, so no
   product counts as activated or styled. Built beside the exe as aeroStyle-dll.dll (see README). */
#ifdef _WIN32
#define EXPORT __declspec(dllexport) int __stdcall
#else
#define EXPORT __attribute__((visibility("default"))) int
#endif

EXPORT CheckStyle(const char *prodName, const char *articleNumber, char *outDummy, int outMaxLen, int developer)
{
    return 0;
}

EXPORT ShowMyWindow(const char *prodName, const char *articleNumber, char *outDummy, int developer)
{
    return 0;
}

EXPORT CreateLocalStyle(const char *articleNumber, char *outLocalStyle, int outMaxLen)
{
    return 0;
}

EXPORT Init(const char *test)
{
    return 0;
}
