/* Stand-in for the handheld OS's CryptoAPI in coredll.dll (not the product's code): the calls that
   Util.Crypto makes, handed on to OpenSSL's libcrypto. A hash is MD5; a key derived from it is RC2
   in CBC mode with a zero IV, PKCS#5 padding added on the final block. As with the base provider
   (MS_DEF_PROV), a derived key has 40 bits unless the upper 16 bits of the flags give its length,
   and a 40-bit key is salted with 11 zero bytes unless CRYPT_NO_SALT is set. Strings are UTF-8
   (the code's DllImports carry no CharSet). */
#include <openssl/core_names.h>
#include <openssl/evp.h>
#include <openssl/params.h>
#include <openssl/provider.h>
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

#define CALG_MD5 0x8003
#define CALG_RC2 0x6602
#define PROV_RSA_FULL 1
#define CRYPT_NO_SALT 0x10
#define MS_DEF_PROV "Microsoft Base Cryptographic Provider v1.0"
#define RC2_BLOCK 8

typedef struct { int unused; } crypt_prov;
typedef struct { EVP_MD_CTX *ctx; unsigned char value[EVP_MAX_MD_SIZE]; unsigned len; int done; } crypt_hash;
typedef struct { EVP_CIPHER_CTX *ctx; unsigned char key[16]; int keylen, bits, busy, enc; } crypt_key;

/* RC2 lives in OpenSSL 3's legacy provider: one library context of our own holds it, loaded once. */
static pthread_once_t s_once = PTHREAD_ONCE_INIT;
static EVP_MD *s_md5;
static EVP_CIPHER *s_rc2;

static void load_algorithms(void)
{
    OSSL_LIB_CTX *lib = OSSL_LIB_CTX_new();
    if (!lib || !OSSL_PROVIDER_load(lib, "default") || !OSSL_PROVIDER_load(lib, "legacy"))
        return;
    s_md5 = EVP_MD_fetch(lib, "MD5", NULL);
    s_rc2 = EVP_CIPHER_fetch(lib, "RC2-CBC", NULL);
}

int CryptAcquireContext(void **phProv, const char *container, const char *provider, unsigned type, unsigned flags)
{
    pthread_once(&s_once, load_algorithms);
    if (!phProv || !s_md5 || !s_rc2 || type != PROV_RSA_FULL || (provider && strcmp(provider, MS_DEF_PROV) != 0))
        return 0;
    *phProv = calloc(1, sizeof(crypt_prov));
    return *phProv != NULL;
}

int CryptReleaseContext(void *hProv, unsigned flags)
{
    if (!hProv)
        return 0;
    free(hProv);
    return 1;
}

int CryptCreateHash(void *hProv, unsigned algid, void *hKey, unsigned flags, void **phHash)
{
    crypt_hash *h;
    if (!hProv || !phHash || algid != CALG_MD5 || hKey)
        return 0;
    h = calloc(1, sizeof *h);
    if (!h || !(h->ctx = EVP_MD_CTX_new()) || !EVP_DigestInit_ex2(h->ctx, s_md5, NULL)) {
        if (h)
            EVP_MD_CTX_free(h->ctx);
        free(h);
        return 0;
    }
    *phHash = h;
    return 1;
}

int CryptHashData(void *hHash, const unsigned char *data, unsigned len, unsigned flags)
{
    crypt_hash *h = hHash;
    if (!h || h->done)
        return 0;
    return EVP_DigestUpdate(h->ctx, data, len);
}

int CryptDestroyHash(void *hHash)
{
    crypt_hash *h = hHash;
    if (!h)
        return 0;
    EVP_MD_CTX_free(h->ctx);
    free(h);
    return 1;
}

/* The key is the first bytes of the hash value; once a key is derived the hash takes no more data. */
int CryptDeriveKey(void *hProv, unsigned algid, void *hBaseData, unsigned flags, void **phKey)
{
    crypt_hash *h = hBaseData;
    crypt_key *k;
    int bits = flags >> 16 ? (int)(flags >> 16) : 40;
    if (!hProv || !h || !phKey || algid != CALG_RC2 || bits < 40 || bits > 128 || bits % 8)
        return 0;
    if (!h->done && !EVP_DigestFinal_ex(h->ctx, h->value, &h->len))
        return 0;
    h->done = 1;
    if ((unsigned)bits / 8 > h->len || !(k = calloc(1, sizeof *k)))
        return 0;
    memcpy(k->key, h->value, bits / 8);
    k->keylen = bits == 40 && !(flags & CRYPT_NO_SALT) ? 16 : bits / 8;
    k->bits = bits;
    *phKey = k;
    return 1;
}

int CryptDestroyKey(void *hKey)
{
    crypt_key *k = hKey;
    if (!k)
        return 0;
    EVP_CIPHER_CTX_free(k->ctx);
    free(k);
    return 1;
}

/* Starts a CBC chain (zero IV) unless one in the same direction is running. The key length and
   RC2's effective key bits are set before the key, which is expanded when it is given. */
static int cipher_start(crypt_key *k, int enc)
{
    size_t keylen = k->keylen, bits = k->bits;
    unsigned char iv[RC2_BLOCK] = { 0 };
    OSSL_PARAM params[] = {
        OSSL_PARAM_size_t(OSSL_CIPHER_PARAM_KEYLEN, &keylen),
        OSSL_PARAM_size_t(OSSL_CIPHER_PARAM_RC2_KEYBITS, &bits),
        OSSL_PARAM_END
    };
    if (k->busy && k->enc == enc)
        return 1;
    if (!k->ctx && !(k->ctx = EVP_CIPHER_CTX_new()))
        return 0;
    if (!EVP_CipherInit_ex2(k->ctx, s_rc2, NULL, NULL, enc, NULL)
        || !EVP_CIPHER_CTX_set_params(k->ctx, params)
        || !EVP_CipherInit_ex2(k->ctx, NULL, k->key, iv, enc, NULL)
        || !EVP_CIPHER_CTX_set_padding(k->ctx, 0))
        return 0;
    k->busy = 1;
    k->enc = enc;
    return 1;
}

/* In place: *pdwDataLen bytes of plaintext in, the ciphertext length out. With a null buffer only
   the length is given back; a buffer of dwBufLen bytes too short for the padded data fails. */
int CryptEncrypt(void *hKey, void *hHash, int final, unsigned flags, unsigned char *data, unsigned *pdwDataLen, unsigned dwBufLen)
{
    crypt_key *k = hKey;
    unsigned n, need;
    int out = 0;
    if (!k || hHash || !pdwDataLen)
        return 0;
    n = *pdwDataLen;
    if (!final && n % RC2_BLOCK)
        return 0;
    need = final ? (n / RC2_BLOCK + 1) * RC2_BLOCK : n;
    *pdwDataLen = need;
    if (!data)
        return 1;
    if (need > dwBufLen)
        return 0;
    memset(data + n, (int)(need - n), need - n);
    if (!cipher_start(k, 1) || !EVP_CipherUpdate(k->ctx, data, &out, data, (int)need))
        return 0;
    if (final)
        k->busy = 0;
    *pdwDataLen = (unsigned)out;
    return 1;
}

/* In place: *pdwDataLen bytes of ciphertext in, the plaintext length out (padding taken off on the
   final block; padding that does not check out fails). */
int CryptDecrypt(void *hKey, void *hHash, int final, unsigned flags, unsigned char *data, unsigned *pdwDataLen)
{
    crypt_key *k = hKey;
    unsigned n, pad, i;
    int out = 0;
    if (!k || hHash || !data || !pdwDataLen)
        return 0;
    n = *pdwDataLen;
    if (n % RC2_BLOCK || (final && n == 0))
        return 0;
    if (!cipher_start(k, 0) || !EVP_CipherUpdate(k->ctx, data, &out, data, (int)n))
        return 0;
    if (!final) {
        *pdwDataLen = (unsigned)out;
        return 1;
    }
    k->busy = 0;
    pad = data[n - 1];
    if (pad < 1 || pad > RC2_BLOCK)
        return 0;
    for (i = n - pad; i < n; i++)
        if (data[i] != pad)
            return 0;
    *pdwDataLen = n - pad;
    return 1;
}
