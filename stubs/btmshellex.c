/*
 * Stand-in for the Bluetooth stack's shell extension btmshellex.dll, a device host that is not
 * part of this program. It reports no optional print format and no phonebook storage, and each
 * call writes one line to standard output naming the request (the device would do the work).
 * Built on Windows into the program's folder, for example:
 *     cl /LD stubs\btmshellex.c /Fe:src\ServiceView\bin\Debug\net48\btmshellex.dll
 */
#include <stdio.h>
#include <wchar.h>

#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#define WINAPI __stdcall
#else
#define EXPORT
#define WINAPI
#endif

EXPORT int WINAPI MSBtGetBppSupportedFormats(const wchar_t *address, unsigned short *supportedFormats)
{
    *supportedFormats = 0;
    wprintf(L"print formats of %ls\n", address);
    return 0;
}

EXPORT int WINAPI MSBtGetPbapSupportedStorages(const wchar_t *address, unsigned short *supportedStorages)
{
    *supportedStorages = 0;
    wprintf(L"phonebook storages of %ls\n", address);
    return 0;
}

EXPORT int WINAPI ShowStructuredErrorMessage(void *hwndParent, unsigned int captionId, unsigned int titleId,
                                             unsigned int headerId, unsigned int messageId)
{
    printf("error message %u %u %u %u\n", captionId, titleId, headerId, messageId);
    return 0;
}

/* rundll32 entry: "file?address?port?PSM", after "/b" where the file goes over imaging. */
EXPORT void WINAPI SendTo(void *hwnd, void *instance, char *commandLine, int show)
{
    printf("send %s\n", commandLine);
}
