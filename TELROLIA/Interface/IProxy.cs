/*
 * Card-terminal operations returning int codes: verify or reverse by app ID and reference numbers,
 * or print by reference number or bitmap.
 */
using Android.Graphics;

namespace TELROLIA.Interface
{
    interface IProxy
    {
        int VerifyTransaction(in int appId, in string refNum, string resNum);
        int ReverseTransaction(in int appId, in string refNum, string resNum);
        int PrintByRefNum(string refNum);
        int PrintByBitmap(in Bitmap bitmap);
    }
}
