// Plain stand-in for the service context through which the store popup reaches billing and ads:
// its members are the billing and ad stand-ins themselves (PriveLio.Store.UncleBill,
// PriveLio.Context.AdManager), reached by another name.
public class Context
{
	public class UncleBill : PriveLio.Store.UncleBill { }

	public class AdManager : PriveLio.Context.AdManager { }
}
