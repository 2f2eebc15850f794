/*
 * AudioProc.c - stand-in for the native AudioProc endpoint enumerator (AudioProc.dll),
 * which these machines do not have.
 *
 * Export ordinal 1 of the real DLL is AP_GetInstance(riid, ppv): it hands out a COM object that
 * enumerates the machine's microphone (IEnumMicrophoneDevice) or speaker (IEnumSpeakerDevice)
 * endpoints. This file builds the same thing as libAudioProc.so; the Makefile renames the symbol
 * AP_GetInstance to "#1" so that [DllImport("AudioProc.dll", EntryPoint = "#1")] finds it under Mono.
 *
 * Setting: the endpoint names come from environment variables, read at each AP_GetInstance call
 * (so endpoints can come and go while the program runs):
 *   AUDIOPROC_MICROPHONES   microphone names, separated by ';'
 *   AUDIOPROC_SPEAKERS      speaker names, separated by ';'
 * Empty entries are skipped; an unset or empty variable means no endpoints. The names are copied
 * when the enumerator is created, so one enumerator is a snapshot.
 *
 * Object layout: IUnknown (QueryInterface, AddRef, Release; real reference count, freed on the
 * last Release), then GetCount() and GetDeviceName(index, char **name). GetDeviceName returns
 * 0 (APErrorCode_NoError) and a malloc'd copy of the name (the caller frees it; Mono frees an
 * LPStr out string with free), or APErrorCode_InvalidArgument for an index out of range.
 * The interface GUIDs below must match the [Guid] attributes in src/AudioProcInterop.cs.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct GUID {
    uint32_t Data1;
    uint16_t Data2;
    uint16_t Data3;
    uint8_t  Data4[8];
} GUID;

typedef int32_t HRESULT;

#define S_OK            ((HRESULT)0)
#define E_NOINTERFACE   ((HRESULT)0x80004002)
#define E_POINTER       ((HRESULT)0x80004003)
#define E_OUTOFMEMORY   ((HRESULT)0x8007000E)

/* DSS.API.APErrorCode */
#define APErrorCode_NoError          0
#define APErrorCode_InvalidArgument  1
#define APErrorCode_OutOfMemory      2

/* IUnknown: 00000000-0000-0000-C000-000000000046 */
static const GUID IID_IUnknown =
    { 0x00000000, 0x0000, 0x0000, { 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46 } };
/* IEnumMicrophoneDevice: eb8db921-b2f1-4e64-bc15-1768ffdf2f72 */
static const GUID IID_IEnumMicrophoneDevice =
    { 0xeb8db921, 0xb2f1, 0x4e64, { 0xbc, 0x15, 0x17, 0x68, 0xff, 0xdf, 0x2f, 0x72 } };
/* IEnumSpeakerDevice: a92eec17-6c82-4b70-9d6e-37377f31b0c2 */
static const GUID IID_IEnumSpeakerDevice =
    { 0xa92eec17, 0x6c82, 0x4b70, { 0x9d, 0x6e, 0x37, 0x37, 0x7f, 0x31, 0xb0, 0xc2 } };

typedef struct EnumDevice EnumDevice;

typedef struct EnumDeviceVtbl {
    HRESULT  (*QueryInterface)(EnumDevice *self, const GUID *riid, void **ppv);
    uint32_t (*AddRef)(EnumDevice *self);
    uint32_t (*Release)(EnumDevice *self);
    int32_t  (*GetCount)(EnumDevice *self);
    int32_t  (*GetDeviceName)(EnumDevice *self, int32_t index, char **name);
} EnumDeviceVtbl;

struct EnumDevice {
    const EnumDeviceVtbl *vtbl;  /* must be first: the object pointer is the interface pointer */
    uint32_t refCount;
    GUID iid;                    /* IEnumMicrophoneDevice or IEnumSpeakerDevice */
    int32_t count;
    char **names;
};

static int guid_equal(const GUID *a, const GUID *b)
{
    return memcmp(a, b, sizeof(GUID)) == 0;
}

static void enum_free(EnumDevice *self)
{
    int32_t i;
    for (i = 0; i < self->count; i++)
        free(self->names[i]);
    free(self->names);
    free(self);
}

static uint32_t enum_AddRef(EnumDevice *self)
{
    return __atomic_add_fetch(&self->refCount, 1, __ATOMIC_SEQ_CST);
}

static uint32_t enum_Release(EnumDevice *self)
{
    uint32_t left = __atomic_sub_fetch(&self->refCount, 1, __ATOMIC_SEQ_CST);
    if (left == 0)
        enum_free(self);
    return left;
}

static HRESULT enum_QueryInterface(EnumDevice *self, const GUID *riid, void **ppv)
{
    if (ppv == NULL)
        return E_POINTER;
    if (riid != NULL && (guid_equal(riid, &IID_IUnknown) || guid_equal(riid, &self->iid))) {
        enum_AddRef(self);
        *ppv = self;
        return S_OK;
    }
    *ppv = NULL;
    return E_NOINTERFACE;
}

static int32_t enum_GetCount(EnumDevice *self)
{
    return self->count;
}

static int32_t enum_GetDeviceName(EnumDevice *self, int32_t index, char **name)
{
    char *copy;
    if (name == NULL)
        return APErrorCode_InvalidArgument;
    *name = NULL;
    if (index < 0 || index >= self->count)
        return APErrorCode_InvalidArgument;
    copy = strdup(self->names[index]);
    if (copy == NULL)
        return APErrorCode_OutOfMemory;
    *name = copy;
    return APErrorCode_NoError;
}

static const EnumDeviceVtbl enum_vtbl = {
    enum_QueryInterface,
    enum_AddRef,
    enum_Release,
    enum_GetCount,
    enum_GetDeviceName,
};

/* Splits a copy of the variable's value at ';' into self->names, skipping empty entries. */
static int enum_load_names(EnumDevice *self, const char *varName)
{
    const char *value = getenv(varName);
    const char *p;
    int32_t capacity = 0;

    if (value == NULL || value[0] == '\0')
        return 1;
    for (p = value; *p; p++)
        if (*p == ';')
            capacity++;
    capacity++;

    self->names = (char **)calloc((size_t)capacity, sizeof(char *));
    if (self->names == NULL)
        return 0;

    p = value;
    while (*p) {
        const char *end = strchr(p, ';');
        size_t len = end ? (size_t)(end - p) : strlen(p);
        if (len > 0) {
            char *name = (char *)malloc(len + 1);
            if (name == NULL)
                return 0;
            memcpy(name, p, len);
            name[len] = '\0';
            self->names[self->count++] = name;
        }
        if (end == NULL)
            break;
        p = end + 1;
    }
    return 1;
}

/* Exported as "#1" after objcopy --redefine-sym AP_GetInstance='#1'. */
__attribute__((visibility("default")))
HRESULT AP_GetInstance(const GUID *riid, void **ppv)
{
    EnumDevice *self;
    const char *varName;

    if (ppv == NULL)
        return E_POINTER;
    *ppv = NULL;
    if (riid == NULL)
        return E_POINTER;

    if (guid_equal(riid, &IID_IEnumMicrophoneDevice))
        varName = "AUDIOPROC_MICROPHONES";
    else if (guid_equal(riid, &IID_IEnumSpeakerDevice))
        varName = "AUDIOPROC_SPEAKERS";
    else
        return E_NOINTERFACE;

    self = (EnumDevice *)calloc(1, sizeof(EnumDevice));
    if (self == NULL)
        return E_OUTOFMEMORY;
    self->vtbl = &enum_vtbl;
    self->refCount = 1;
    self->iid = *riid;
    if (!enum_load_names(self, varName)) {
        enum_free(self);
        return E_OUTOFMEMORY;
    }

    *ppv = self;
    return S_OK;
}
