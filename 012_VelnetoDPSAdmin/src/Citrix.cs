/*
 * Declares the callback for reporting a status text and whether to refresh.
 */
namespace Velneto.DPS.Admin
{
    public delegate void CitrixStatusUpdateHandler(string status, bool shouldrefresh);
}
