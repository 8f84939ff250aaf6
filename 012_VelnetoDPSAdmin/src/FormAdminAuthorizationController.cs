using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.Common.Session;
using Velneto.DPS.ManageOrders;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.Logging;
using Velneto.DPS.AppObjects;
using Velneto.PM.AppObjects;

namespace Velneto.DPS.Admin
{
}
