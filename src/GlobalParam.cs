using System.Web;

namespace ASP
{
    /// <summary>
    /// The site's application class; Global.asax inherits it, so the host creates it.
    /// </summary>
    public class GlobalParam : HttpApplication
    {
    }
}
