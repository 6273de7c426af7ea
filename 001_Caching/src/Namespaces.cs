// Namespaces that game files import with `using` but take nothing from.

namespace Jalvator { }
namespace Jalvator.DailyAction { }
namespace Jalvator.DailyAction.ConnectionAction { }
namespace Jalvator.DailyAction.DailyCondition { }
namespace Jalvator.DailyAction.DailyReward { }
namespace Jalvator.Datas { }
namespace Jalvator.Events { }
namespace Jalvator.Iap { }
namespace Jalvator.Lockstep { }
namespace Jalvator.Lockstep.Components { }
namespace Jalvator.Lockstep.Views { }
namespace Revolt { }
namespace DataTrans { }
namespace FacebookInterface { }
namespace GameUtil.Extensions { }
