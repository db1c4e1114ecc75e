/*
 * Configures log4net from log4net.config in the app's config folder, first setting the AppPath
 * global property for that config to use. It hands out one shared logger and runs the
 * configuration first if that has not happened yet.
 */
using log4net;
using log4net.Config;
using log4net.Repository;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace PCBIM.Logger
{
	internal class ObleNix
	{
		private static bool _inited = false;
		private static readonly ILog _log = LogManager.GetLogger(typeof(App));

		public static void InitLog()
		{
			string file = App.Instance.ConfigPath + @"\log4net.config";
			GlobalContext.Properties["AppPath"] = App.Instance.AppPath;
			ICollection illrCol = XmlConfigurator.Configure(new FileInfo(file));
			_inited = true;
		}

		public static ILog Logger()
		{
			if (!_inited)
			{
				InitLog();
			}

			return _log;
		}
	}
}
