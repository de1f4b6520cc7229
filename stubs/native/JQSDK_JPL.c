/* Stand-in for JQSDK_JPL.dll, the Bluetooth label printer library (src/JQSDK_ZH/JQSDK_JPL.cs).
 * Every call succeeds. A page's text and barcodes are kept from page_start until it is
 * printed, then appended to the file named by JQ_PRINTER_OUT (default /tmp/jq_printer.txt):
 * "=== page ===" and one line per item, "<kind> x,y: content", the GB2312/GBK text converted
 * to UTF-8. Setting JQ_PRINTER_OFFLINE=1 makes jq_printer_open fail, as with no printer in
 * reach. Graphics and bitmaps are accepted and not recorded. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char *page;
static size_t page_len;
static FILE *page_f;
static int printed;

static void add(const char *kind, int x, int y, const unsigned char *text)
{
	char out[4096], *in = (char *)text, *o = out;
	size_t il = text ? strlen((const char *)text) : 0, ol = sizeof out - 1;
	iconv_t cd;

	if (!page_f)
		page_f = open_memstream(&page, &page_len);
	cd = iconv_open("UTF-8", "GB18030");
	if (cd == (iconv_t)-1 || iconv(cd, &in, &il, &o, &ol) == (size_t)-1)
		o = out + snprintf(out, sizeof out, "%s", text ? (const char *)text : "");
	if (cd != (iconv_t)-1)
		iconv_close(cd);
	*o = 0;
	fprintf(page_f, "%s %d,%d: %s\n", kind, x, y, out);
	printed = 0;
}

static void print_page(int copies)
{
	const char *path = getenv("JQ_PRINTER_OUT");
	FILE *f;

	if (page_f)
		fflush(page_f);
	f = fopen(path && *path ? path : "/tmp/jq_printer.txt", "a");
	if (!f)
		return;
	while (copies-- > 0)
		fprintf(f, "=== page ===\n%.*s", (int)page_len, page ? page : "");
	fclose(f);
	printed = 1;
}

static void new_page(void)
{
	if (page_f)
		fclose(page_f);
	free(page);
	page = NULL;
	page_len = 0;
	page_f = open_memstream(&page, &page_len);
	printed = 0;
}

int jq_printer_open(int port, unsigned int baud)
{
	const char *off = getenv("JQ_PRINTER_OFFLINE");
	return !(off && strcmp(off, "1") == 0);
}
void jq_printer_close(void) {}

void page_start(void) { new_page(); }
void page_start_ex(int x, int y, int w, int h, int rotate) { new_page(); }
void page_end(void) {}
void page_print(void) { print_page(1); }
void page_print_ex(int num) { print_page(num); }
/* Sends the page when it was not printed already. */
int page_packet_send(void) { if (!printed) print_page(1); return 1; }
void page_feed(void) {}
void page_feed_ex(unsigned char stop, int offset) {}

void page_textout(int x, int y, const unsigned char *text) { add("text", x, y, text); }
void page_textout_ex(int x, int y, const unsigned char *text, int height, int bold, int reverse,
		     int underline, int deleteline, int ex, int ey, int rotate)
{
	add("text", x, y, text);
}

void page_line(int x0, int y0, int x1, int y1) {}
void page_line_ex(int x0, int y0, int x1, int y1, int width, unsigned char color) {}
void page_rectangular(int l, int t, int r, int b) {}
void page_rectangular_ex(int l, int t, int r, int b, int width, unsigned char color) {}
void page_rectangular_fill(int l, int t, int r, int b, unsigned char color) {}

void page_1D_barcode(int x, int y, unsigned char type, int height, unsigned char unit,
		     unsigned char rotate, const unsigned char *text)
{
	add("barcode", x, y, text);
}
void page_2D_QRCode(unsigned char ver, unsigned char ecc, int x, int y, unsigned char unit,
		    unsigned char rotate, const unsigned char *text)
{
	add("qrcode", x, y, text);
}
void page_2D_PDF417(unsigned char cols, unsigned char ecc, unsigned char ratio, int x, int y,
		    unsigned char unit, unsigned char rotate, const unsigned char *text)
{
	add("pdf417", x, y, text);
}
void page_2D_DataMatrix(int x, int y, unsigned char unit, unsigned char rotate, const unsigned char *text)
{
	add("datamatrix", x, y, text);
}
void page_2D_GridMatrix(unsigned char ecc, int x, int y, unsigned char unit, unsigned char rotate,
			const unsigned char *text)
{
	add("gridmatrix", x, y, text);
}

void page_bitmap(int x, int y, int w, int h, const unsigned char *bits) {}
void page_bitmap_ex(int x, int y, int w, int h, const unsigned char *bits, int reverse, int rotate,
		    int ex, int ey) {}
int page_data_get(unsigned char *buf) { return 0; }

/* Bluetooth port calls: no scan results, open/write succeed, nothing to read. */
int jq_bt_scan(void *names, int64_t *addrs, int *num) { *num = 0; return 1; }
int jq_bt_open(int64_t addr, const unsigned char *password) { return 1; }
void jq_bt_close(void) {}
int jq_bt_write(const void *buf, int length, int timeout) { return 1; }
int jq_bt_read(void *buf, int length, int timeout) { return 0; }
/* 0: ready, paper present, cover closed. */
int jq_status_get(void) { return 0; }
