/* Stand-in for the native aeroSign-dll.dll (signing and encrypting a product's files), which can't
   be had. Every call fails and returns 0: no file is signed, encrypted or decrypted and the out
   buffers stay as the caller filled them. Built beside the exe as aeroSign-dll.dll (see README). */
#ifdef _WIN32
#define EXPORT __declspec(dllexport) int __stdcall
#else
#define EXPORT __attribute__((visibility("default"))) int
#endif

EXPORT ReadSignDirFiles(const char *textureDirectory, char *outDummy, int outMaxLen, int developer)
{
    return 0;
}

EXPORT SignDirFiles(const char *textureDirectory, const char *eMail, const char *actKey, char *outDummy,
                    int outMaxLen, int developer)
{
    return 0;
}

EXPORT EncryptDirFiles(const char *sceneryDirectory, const char *fileExt, int maxSizeToEncrypt, int removeOld,
                       char *outDummy, int outMaxLen, int showErrMesg)
{
    return 0;
}

EXPORT DecryptDirFiles(const char *sceneryDirectory, const char *fileExt, int maxSizeToEncrypt, int removeOld,
                       char *outDummy, int outMaxLen, int showErrMesg)
{
    return 0;
}
