/* Stand-in for JQSDK_JPL.dll, the Bluetooth label printer library (src/JQSDK_ZH/JQSDK_JPL.cs),
 * with the calls that src/ makes. A page's text is kept from page_start_ex until it is printed,
 * then appended to the file named by JQ_PRINTER_OUT (default /tmp/jq_printer.txt): "=== page ==="
 * and one line per text, "text x,y: content", the GB2312/GBK text converted to UTF-8. Setting
 * JQ_PRINTER_OFFLINE=1 makes jq_printer_open fail, as with no printer in reach. */
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char *page;
static size_t page_len;
static FILE *page_f;

int jq_printer_open(int port, unsigned int baud)
{
	const char *off = getenv("JQ_PRINTER_OFFLINE");
	return !(off && strcmp(off, "1") == 0);
}

void page_start_ex(int x, int y, int w, int h, int rotate)
{
	if (page_f)
		fclose(page_f);
	free(page);
	page = NULL;
	page_len = 0;
	page_f = open_memstream(&page, &page_len);
}

void page_textout_ex(int x, int y, const unsigned char *text, int height, int bold, int reverse,
		     int underline, int deleteline, int ex, int ey, int rotate)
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
	fprintf(page_f, "text %d,%d: %s\n", x, y, out);
}

void page_end(void) {}

void page_print(void)
{
	const char *path = getenv("JQ_PRINTER_OUT");
	FILE *f;

	if (page_f)
		fflush(page_f);
	f = fopen(path && *path ? path : "/tmp/jq_printer.txt", "a");
	if (!f)
		return;
	fprintf(f, "=== page ===\n%.*s", (int)page_len, page ? page : "");
	fclose(f);
}

void page_feed(void) {}
