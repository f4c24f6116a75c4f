/* Stands for the native DBMigrateLib.dll, which reads the device table of a legacy recorder's
 * DB (NIV20) for the configuration program's migration. The DB itself is not here, so this
 * stand-in reads the same table as text: one device per line, its fields separated by tabs in
 * the order vendor, model type, model name, name, IP type, MAC (aa:bb:cc:dd:ee:ff), address,
 * port, HTTP port, user ID, password, DDNS ID. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
	char strVendor[64];
	char strModelType[64];
	char strModelName[64];
	char strName[64];
	int nIPType;
	unsigned char btMac[6];
	char strAddress[64];
	unsigned short nPort;
	unsigned short nHttpPort;
	char strUserID[64];
	char strPassword[64];
	char strDdnsID[64];
} DEVICE_INFO;

static void CopyField(char *dest, const char *src)
{
	strncpy(dest, src ? src : "", 63);
	dest[63] = 0;
}

/* Fills *pLen with the number of devices and *pDeviceInfo with a buffer holding them; an
 * unreadable file gives no devices. nType names the DB kind and is not needed for the text form. */
void LoadDeviceList(int nType, const char *strFileName, int *pLen, DEVICE_INFO **pDeviceInfo)
{
	char line[1024];
	int nCap = 16;
	FILE *file = fopen(strFileName, "r");

	(void)nType;
	*pLen = 0;
	*pDeviceInfo = NULL;
	if (file == NULL)
		return;

	*pDeviceInfo = calloc(nCap, sizeof(DEVICE_INFO));
	while (fgets(line, sizeof(line), file) != NULL)
	{
		char *fields[12] = { 0 };
		char *save = NULL;
		char *tok = strtok_r(line, "\t\r\n", &save);
		int n = 0;
		unsigned int mac[6] = { 0 };
		DEVICE_INFO *info;

		for (; tok != NULL && n < 12; tok = strtok_r(NULL, "\t\r\n", &save))
			fields[n++] = tok;
		if (n < 12)
			continue;
		if (*pLen == nCap)
		{
			nCap *= 2;
			*pDeviceInfo = realloc(*pDeviceInfo, nCap * sizeof(DEVICE_INFO));
		}
		info = &(*pDeviceInfo)[(*pLen)++];
		memset(info, 0, sizeof(DEVICE_INFO));
		CopyField(info->strVendor, fields[0]);
		CopyField(info->strModelType, fields[1]);
		CopyField(info->strModelName, fields[2]);
		CopyField(info->strName, fields[3]);
		info->nIPType = atoi(fields[4]);
		sscanf(fields[5], "%x:%x:%x:%x:%x:%x", &mac[0], &mac[1], &mac[2], &mac[3], &mac[4], &mac[5]);
		for (n = 0; n < 6; n++)
			info->btMac[n] = (unsigned char)mac[n];
		CopyField(info->strAddress, fields[6]);
		info->nPort = (unsigned short)atoi(fields[7]);
		info->nHttpPort = (unsigned short)atoi(fields[8]);
		CopyField(info->strUserID, fields[9]);
		CopyField(info->strPassword, fields[10]);
		CopyField(info->strDdnsID, fields[11]);
	}
	fclose(file);
}

void FreeDeviceList(DEVICE_INFO **pDeviceInfo)
{
	free(*pDeviceInfo);
	*pDeviceInfo = NULL;
}
