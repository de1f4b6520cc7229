// Stand-in for the RFID part of SEUIC.D300CS.dll. The program only names the namespace
// (a using directive), so it holds one empty type to exist.
namespace SEUIC.D300CS.RFID
{
    internal static class RFIDReader
    {
    }
}
