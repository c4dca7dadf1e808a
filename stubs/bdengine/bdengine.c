// Stand-in for the native BD engine library (bdengine) and the flight controller behind it: BD32_PROCESS plays both on the shared bd32_t.
#define _POSIX_C_SOURCE 200809L
#include <errno.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

#define EE_SIZE 512
#define STATUS_PAR_RESET 0x4u

#pragma pack(push, 1)
typedef struct {
	uint16_t setup_state, article_revision;
	uint32_t article_type, device_serial;
	int8_t device_type, bad_updates;
	uint16_t dummy1;
	uint32_t password[8];
	uint32_t device_status;
	uint16_t bdv_acks_missed, bdv_naks_received, bdv_naks_sent, dummy2;
	uint32_t cpu_unique_id[3], cpu_id_code;
	uint16_t bootloader_version, firmware_version, bd32app_version, parameter_version;
	int8_t rc_channels[17], rc_achsis[3];
	uint32_t startup_state, failflags, channel_reg;
	int8_t calib_data[256];
} cs_t;

typedef struct {
	int8_t address[20];
	float value[20];
} dbgch_t;

typedef struct {
	uint32_t engine_control, engine_status, engine_download;
	int8_t hexfile[129];
	uint32_t setup, command;
	int8_t ee[EE_SIZE];
	cs_t csdata;
	dbgch_t debug;
} bd32_t;
#pragma pack(pop)

// The C# side (NativeMethods.bd32_t, Pack=1) relies on these offsets.
typedef char check_setup[offsetof(bd32_t, setup) == 141 ? 1 : -1];
typedef char check_ee[offsetof(bd32_t, ee) == 149 ? 1 : -1];
typedef char check_csdata[offsetof(bd32_t, csdata) == 661 ? 1 : -1];
typedef char check_size[sizeof(bd32_t) == 1133 ? 1 : -1];

static volatile int busy; // one engine at a time: a new call returns -5 while the previous one runs

static int setting(const char *name, int fallback)
{
	const char *v = getenv(name);
	return v && *v ? atoi(v) : fallback;
}

static void data_path(char *path, size_t size, const char *name)
{
	const char *dir = getenv("STANDIN_DATA_DIR");
	snprintf(path, size, "%s/%s", dir && *dir ? dir : ".standin", name);
}

// The firmware version that the flasher stand-in recorded in the data folder, else 0.
static int flashed(void)
{
	char path[4096];
	FILE *f;
	int version = 0;
	data_path(path, sizeof path, "firmware");
	if ((f = fopen(path, "r"))) {
		if (fscanf(f, "%d", &version) != 1)
			version = 0;
		fclose(f);
	}
	return version;
}

// The device as it starts: a flashed firmware replaces the configured one and ends a stuck update,
// which the device reports as a non-zero status with bits 0 (connected) and 1 clear.
static void boot(volatile bd32_t *b, int version)
{
	b->csdata.device_type = (int8_t)setting("STANDIN_DEVICE_TYPE", 30);
	b->csdata.firmware_version = (uint16_t)(version ? version : setting("STANDIN_DEVICE_FIRMWARE", 2100));
	b->csdata.bd32app_version = (uint16_t)setting("STANDIN_DEVICE_APP_VERSION", 1);
	b->csdata.device_status = !version && setting("STANDIN_DEVICE_STUCK", 0) == 1 ? 0x4u : 0x3u;
}

static void load(int8_t *dev)
{
	char path[4096];
	FILE *f;
	memset(dev, 0, EE_SIZE);
	data_path(path, sizeof path, "eeprom.bin");
	if ((f = fopen(path, "rb"))) {
		if (fread(dev, 1, EE_SIZE, f) != EE_SIZE)
			memset(dev, 0, EE_SIZE);
		fclose(f);
	}
}

static void save(const int8_t *dev)
{
	char path[4096], *p;
	FILE *f;
	data_path(path, sizeof path, "eeprom.bin");
	for (p = strchr(path + 1, '/'); p; p = strchr(p + 1, '/')) { // mkdir -p the data dir
		*p = 0;
		mkdir(path, 0777);
		*p = '/';
	}
	if (!(f = fopen(path, "wb")) || fwrite(dev, 1, EE_SIZE, f) != EE_SIZE)
		fprintf(stderr, "bdengine: cannot write %s: %s\n", path, strerror(errno));
	if (f)
		fclose(f);
}

static void sleep_ms(long ms)
{
	struct timespec t = { ms / 1000, (ms % 1000) * 1000000L };
	nanosleep(&t, NULL);
}

int BD32_PROCESS(int comport, bd32_t *bd32)
{
	volatile bd32_t *b = bd32;
	int8_t dev[EE_SIZE], snap[EE_SIZE], now[EE_SIZE];
	int i, ticks = -1; // ticks >= 0: syncing for that many loop periods
	int version, now_flashed, loops = 0;
	(void)comport;
	if (__sync_lock_test_and_set(&busy, 1))
		return -5;
	version = flashed();
	b->engine_control = 1;
	b->engine_status = 1;
	load(dev);
	memcpy(snap, dev, EE_SIZE);
	for (i = 0; i < EE_SIZE; i++)
		b->ee[i] = dev[i];
	boot(b, version);
	b->engine_status = 2;
	while (b->engine_control) {
		if (++loops % 10 == 0 && (now_flashed = flashed()) != version) // a flash restarts the device
			boot(b, version = now_flashed);
		if (b->command & STATUS_PAR_RESET) {
			for (i = 0; i < EE_SIZE; i++)
				b->ee[i] = 0;
			memset(dev, 0, EE_SIZE);
			memset(snap, 0, EE_SIZE);
			save(dev);
			b->command = 0;
			b->engine_status = 2;
			ticks = -1;
		}
		// ee is taken only while engine_control still reads 1 after the copy, so a struct that the
		// C# side wipes (RenveTorProcess.Reset) is never taken for the device's settings.
		for (i = 0; i < EE_SIZE; i++)
			now[i] = b->ee[i];
		if (!b->engine_control)
			break;
		memcpy(snap, now, EE_SIZE);
		if (memcmp(snap, dev, EE_SIZE)) {
			if (ticks < 0) {
				b->engine_status = 3;
				ticks = 0;
			} else if (++ticks >= 50) {
				memcpy(dev, snap, EE_SIZE);
				save(dev);
				b->engine_status = 2;
				ticks = -1;
			}
		} else if (ticks >= 0) { // changed back before the sync ended: nothing to write
			b->engine_status = 2;
			ticks = -1;
		}
		sleep_ms(10);
	}
	if (memcmp(snap, dev, EE_SIZE)) // a sync cut short by the stop still reaches the device
		save(snap);
	b->engine_status = 0;
	__sync_lock_release(&busy);
	return 0;
}
