/*
 * File kinds with fixed codes: images 11–14, documents and spreadsheets 21–24, TXT and PDF 31–32.
 */
namespace Domain
{
    public enum FileTypes
    {
        None = 0,
        BMP = 11,
        GIF = 12,
        JPG = 13,
        PNG = 14,

        DOC = 21,
        DOCX = 22,

        XLS = 23,
        XLSX = 24,

        TXT = 31,
        PDF = 32,
    }
}
