/*
 * Declares P/Invoke entry points into the native JQSDK_JPL.dll for a page-based printer: opening a
 * serial port or Bluetooth link, building a page of text, lines, boxes, barcodes and bitmaps,
 * sending or fetching it, and reading status. Every member is static and extern, so the class
 * holds no managed state; anything built between calls lives inside the native library. All
 * declarations use default marshalling, so a bool result is read as a four-byte Win32 BOOL and
 * each byte array is passed as a pointer to its first element.
 */
using System;
using System.Runtime.InteropServices;

namespace JQSDK_ZH
{
  public class JQSDK_JPL
  {
    //--------------------------------------------
    //--------------------打印机设置
    //--------------------------------------------
    [DllImport("JQSDK_JPL.dll")]//打开打印机端口
    public static extern bool jq_printer_open(int PortNum, uint Baudrate);
    [DllImport("JQSDK_JPL.dll")]//关闭打印机端口
    public static extern void jq_printer_close();
    //--------------------------------------------
    //--------------------页图片打印设置
    //--------------------------------------------
    [DllImport("JQSDK_JPL.dll")]//按照默认设置创建页格式块
    public static extern void page_start();
    [DllImport("JQSDK_JPL.dll")]//创建页格式块
    public static extern void page_start_ex(int x, int y, int Width, int Height, int RotateAngle);
    [DllImport("JQSDK_JPL.dll")]//打印一张图片
    public static extern void page_print();
    [DllImport("JQSDK_JPL.dll")]//打印图片，可打印多张
    public static extern void page_print_ex(int PrintNum);
    [DllImport("JQSDK_JPL.dll")]//用于终止图片格式块
    public static extern void page_end();
    [DllImport("JQSDK_JPL.dll")]//走出回退对应的30 mm纸带
    public static extern void page_feed();
    [DllImport("JQSDK_JPL.dll")]//走出回退自定义的纸张
    public static extern void page_feed_ex(byte StopType, int Offset);
    /// <summary>
    /// Returns whether the built page was sent; like the other bool results, it is marshalled as a
    /// four-byte value.
    /// </summary>
    [DllImport("JQSDK_JPL.dll")]
    public static extern bool page_packet_send();
    //--------------------------------------------
    //--------------------文本打印设置
    //--------------------------------------------
    [DllImport("JQSDK_JPL.dll")]//按默认值打印字符
    public static extern void page_textout(int x, int y, byte[] Text);
    /// <summary>
    /// Text is a raw byte array, so the caller chooses the encoding; nothing in this declaration
    /// converts a string.
    /// </summary>
    [DllImport("JQSDK_JPL.dll")]//打印字符
    public static extern void page_textout_ex(int x, int y, byte[] text, int FontHeight, bool Bold, bool Reverse, bool UnderLine, bool DeleteLine, int EnlargeX, int EnlargeY, int RotateAngle);
    //--------------------------------------------
    //--------------------图形打印设置
    //--------------------------------------------
    [DllImport("JQSDK_JPL.dll")]//按默认值打印直线
    public static extern void page_line(int x0, int y0, int x1, int y1);
    [DllImport("JQSDK_JPL.dll")]//按自定义值打印直线
    public static extern void page_line_ex(int x0, int y0, int x1, int y1, int Width, byte color);
    [DllImport("JQSDK_JPL.dll")]//画矩形框
    public static extern void page_rectangular(int left, int top, int right, int bottom);
    [DllImport("JQSDK_JPL.dll")]//自定义画矩形框
    public static extern void page_rectangular_ex(int left, int top, int right, int bottom, int width, byte color);
    [DllImport("JQSDK_JPL.dll")]//自定义填充矩形框
    public static extern void page_rectangular_fill(int left, int top, int right, int bottom, byte color);
    //--------------------------------------------
    //--------------------条码打印设置
    //--------------------------------------------
    [DllImport("JQSDK_JPL.dll")]//一维码设置
    public static extern void page_1D_barcode(int x, int y, byte BarcodeType, int BarcodeHeight, byte UnitWidth, byte Rotate, byte[] BarcodeText);
    [DllImport("JQSDK_JPL.dll")]//QR二维码设置
    public static extern void page_2D_QRCode(byte version, byte ecc, int x, int y, byte UnitWidth, byte rotate, byte[] BarcodeText);
    [DllImport("JQSDK_JPL.dll")]//PDF417二维码设置
    public static extern void page_2D_PDF417(byte ColNum, byte ECC, byte LWRatio, int x, int y, byte UnitWidth, byte Rotate, byte[] BarcodeText);
    [DllImport("JQSDK_JPL.dll")]//DataMatrix二维码设置
    public static extern void page_2D_DataMatrix(int x, int y, byte UnitWidth, byte Rotate, byte[] BarcodeText);
    [DllImport("JQSDK_JPL.dll")]//GridMatrix二维码设置
    public static extern void page_2D_GridMatrix(byte ECC, int x, int y, byte UnitWidth, byte Rotate, byte[] BarcodeText);
    //--------------------------------------------
    //--------------------位图打印设置
    //--------------------------------------------
    [DllImport("JQSDK_JPL.dll")]//设置位图打印方式
    public static extern void page_bitmap(int x, int y, int Width, int Height, byte[] BitText);
    /// <summary>
    /// Extends page_bitmap with reverse, rotation and separate X and Y enlargement arguments.
    /// </summary>
    [DllImport("JQSDK_JPL.dll")]
    public static extern void page_bitmap_ex(int x, int y, int Width, int Height, byte[] BitText, bool Reverse, int Rotate, int EnlargeX, int EnlargeY);
    //--------------------------------------------
    //--------------------数据包获取命令
    //--------------------------------------------
    [DllImport("JQSDK_JPL.dll")]
    public static extern int page_data_get(byte[] CmdBuf);
    //--------------------------------------------
    //--------------------蓝牙打印机端口设置
    //--------------------------------------------
    [DllImport("JQSDK_JPL.dll")]
    public static extern bool jq_bt_scan([In, Out] char[,] NameArray, long[] AddrArray, ref int DeviceNum);
    /// <summary>
    /// Addr is a C# long, a 64-bit value, and is passed by value in the same form that jq_bt_scan
    /// writes into AddrArray.
    /// </summary>
    [DllImport("JQSDK_JPL.dll")]
    public static extern bool jq_bt_open(long Addr, byte[] Passwords);
    [DllImport("JQSDK_JPL.dll")]
    public static extern void jq_bt_close();
    /// <summary>
    /// Buf is a raw pointer, so the caller must supply unmanaged or pinned memory of at least
    /// length bytes that stays valid for the whole call; timeout is passed through unchanged.
    /// </summary>
    [DllImport("JQSDK_JPL.dll")]
    public static extern bool jq_bt_write(IntPtr Buf, int length, int timeout);
    /// <summary>
    /// The same buffer rule as jq_bt_write applies; the native side writes into that memory
    /// directly.
    /// </summary>
    [DllImport("JQSDK_JPL.dll")]
    public static extern bool jq_bt_read(IntPtr Buf, int length, int timeout);
    //--------------------------------------------
    //--------------------获取打印机状态
    //--------------------------------------------
    [DllImport("JQSDK_JPL.dll")]
    public static extern int jq_status_get();
  }
}
