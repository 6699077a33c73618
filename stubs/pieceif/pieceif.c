/*
 * スタンドイン: P/ECE の USB インタフェースライブラリ pieceif.dll の代わりです。
 * P/ECE 本体も pieceif.dll もここでは手に入らないため、clsPIECE が宣言する５つの関数だけを持ち、
 * USB で繋がった P/ECE を演じます。P/ECE のフラッシュファイルシステム (PFFS) は環境変数
 * PIECE_PFFS が指すフォルダで、そのフォルダが無ければ P/ECE は繋がっていないものとします。
 * Windows 以外のビルドで libpieceif.so になり、Mono が pieceif.dll として読み込みます。
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define ERR_CONNECT 1     /* P/ECE が繋がっていない */
#define ERR_FNAME 1007    /* ファイル名が不正 */
#define PFFS_FNAME_MAX 24 /* P/ECE のファイル名の長さ */

/* PFFS のフォルダ（繋がっていなければ NULL） */
static const char *pffs(void)
{
	struct stat st;
	const char *dir = getenv("PIECE_PFFS");
	if (dir == NULL || stat(dir, &st) != 0 || !S_ISDIR(st.st_mode)) {
		return NULL;
	}
	return dir;
}

/* P/ECE のファイル名を PFFS のパスにする */
static int pcepath(char *buf, size_t size, const char *pcefname)
{
	size_t len = strlen(pcefname);
	if (len == 0 || len > PFFS_FNAME_MAX || strchr(pcefname, '/') || strchr(pcefname, '\\')) {
		return ERR_FNAME;
	}
	snprintf(buf, size, "%s/%s", pffs(), pcefname);
	return 0;
}

static int copy(const char *from, const char *to)
{
	char buf[4096];
	size_t n;
	int ret = 0;
	FILE *in = fopen(from, "rb");
	FILE *out;
	if (in == NULL) {
		return ERR_FNAME;
	}
	out = fopen(to, "wb");
	if (out == NULL) {
		fclose(in);
		return ERR_FNAME;
	}
	while ((n = fread(buf, 1, sizeof(buf), in)) > 0) {
		if (fwrite(buf, 1, n, out) != n) {
			ret = ERR_FNAME;
			break;
		}
	}
	fclose(in);
	fclose(out);
	return ret;
}

int ismInit(void)
{
	return pffs() ? 0 : ERR_CONNECT;
}

/* PC のファイルと PFFS のファイルをコピーする（write: PC → P/ECE） */
static int transfer(const char *pcefname, const char *winfname, int write)
{
	char path[4096];
	int ret;
	if (pffs() == NULL) {
		return ERR_CONNECT;
	}
	ret = pcepath(path, sizeof(path), pcefname);
	if (ret) {
		return ret;
	}
	return write ? copy(winfname, path) : copy(path, winfname);
}

int ismPFFSWrite(const char *pcefname, const char *winfname)
{
	return transfer(pcefname, winfname, 1);
}

int ismPFFSRead(const char *pcefname, const char *winfname)
{
	return transfer(pcefname, winfname, 0);
}

/* 設定された時刻は PFFS のフォルダの .rtc に残す */
int ismRTCSet(int year, int mon, int day, int hour, int min, int sec)
{
	char path[4096];
	FILE *fp;
	if (pffs() == NULL) {
		return ERR_CONNECT;
	}
	snprintf(path, sizeof(path), "%s/.rtc", pffs());
	fp = fopen(path, "w");
	if (fp == NULL) {
		return ERR_CONNECT;
	}
	fprintf(fp, "%04d/%02d/%02d %02d:%02d:%02d\n", year, mon, day, hour, min, sec);
	fclose(fp);
	return 0;
}

int ismExit(void)
{
	return 0;
}
