// The host's part, played on the host API stand-in: reads the add-in manifest, loads PCBIM.dll, starts the
// add-in, runs one command and the external events it raised, then shuts the add-in down.
//   mono RevitHost.exe <command class>     e.g. PCBIM.Cmd.RibbonSwitch.CmdBeamSwitch
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.StandIn;
using Autodesk.Revit.UI;

class Program
{
	const string Tab = "筑友PCBIM";

	static int Main(string[] args)
	{
		string here = Path.GetDirectoryName(typeof(Program).Assembly.Location);
		XElement manifest = XDocument.Load(Path.Combine(here, "PCBIM.addin")).Root.Elements("AddIn")
			.First(a => (string)a.Attribute("Type") == "Application");
		Assembly addin = Assembly.LoadFrom(Path.Combine(here, "PCBIM.dll"));
		Install(addin, here);

		UIApplication app = Host.NewApplication();
		UIControlledApplication controlled = Host.ControlledApplication(app);
		var application = (IExternalApplication)Activator.CreateInstance(addin.GetType((string)manifest.Element("FullClassName"), true), true);
		Report("OnStartup", () => application.OnStartup(controlled));
		PrintPanels(app);

		int code = 0;
		if (args.Length > 0)
		{
			string message = "";
			var command = (IExternalCommand)Activator.CreateInstance(addin.GetType(args[0], true), true);
			Result result = Result.Failed;
			Report(args[0], () => result = command.Execute(Host.CommandData(app), ref message, new ElementSet()));
			Console.WriteLine($"{args[0]}: {result} {message}");
			Report("external events", () => Console.WriteLine($"external events run: {Host.RunRaisedEvents(app)}"));
			PrintPanels(app);
			code = result == Result.Succeeded ? 0 : 1;
		}
		Report("OnShutdown", () => application.OnShutdown(controlled));
		return code;
	}

	static void PrintPanels(UIApplication app)
	{
		Report("ribbon", () =>
		{
			foreach (RibbonPanel panel in app.GetRibbonPanels(Tab))
				Console.WriteLine($"panel {panel.Name}: {(panel.Visible ? "shown" : "hidden")}");
		});
	}

	/// <summary>Lays the add-in's files where its App class looks for them, as the installer would.</summary>
	static void Install(Assembly addin, string here)
	{
		object app = addin.GetType("PCBIM.App").GetField("Instance").GetValue(null);
		string root = (string)app.GetType().GetProperty("AppPath").GetValue(app);
		foreach (string folder in new[] { "Config", "Image" })
		{
			Directory.CreateDirectory(Path.Combine(root, folder));
			foreach (string file in Directory.GetFiles(Path.Combine(here, folder)))
				File.Copy(file, Path.Combine(root, folder, Path.GetFileName(file)), true);
		}
	}

	static void Report(string what, Action action)
	{
		try
		{
			action();
		}
		catch (Exception e)
		{
			Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
			Console.WriteLine($"{what} failed: {inner.GetType().Name}: {inner.Message}");
		}
	}
}
