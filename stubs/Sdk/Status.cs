/*
 * Stand-in for the Google Play services result status that CommonDelegate.cs's Result interface
 * returns; empty.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
