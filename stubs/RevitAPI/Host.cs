// Plain stand-in for the host's API: the part the host program (example host, tests) drives, which the
// real host does through its own user interface. Nothing in this file exists in the real API.
//
//   UIApplication app = Host.NewApplication();          // active, empty project: level "标高 1" at 0 and its
//                                                       // floor plan, the active view
//   ViewPlan plan = Host.AddLevel(doc, "2F", 9.84);     // one more level (elevation in feet) with its plan
//   Host.ControlledApplication(app)                     // what IExternalApplication.OnStartup/OnShutdown take
//   Host.CommandData(app)                               // what IExternalCommand.Execute takes
//   Host.RunRaisedEvents(app)                           // runs the ExternalEvents raised so far
// Raised events are kept per thread, so tests running side by side do not meet.
// Families come in through the API: doc.LoadFamily(path, out family) of an existing file (its content is not
// read) loads a family named after the file, with one type of the same name (see DB.Document.cs).
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.StandIn
{
	public static partial class Host
	{
		/// <summary>An application whose active document is an empty project with one level and its floor plan as the active view.</summary>
		public static UIApplication NewApplication(string levelName = "标高 1", double elevation = 0)
		{
			var doc = new Document();
			doc.AddUnlogged(new ViewFamilyType(doc, "楼层平面", ViewFamily.FloorPlan));
			doc.AddUnlogged(new ViewFamilyType(doc, "三维视图", ViewFamily.ThreeDimensional));
			doc.ActiveViewSlot = AddLevel(doc, levelName, elevation);
			return new UIApplication { ActiveUIDocument = new UIDocument(doc) };
		}

		/// <summary>Adds a level (elevation in feet) and its floor plan, inside the open transaction or in one of its own.</summary>
		public static ViewPlan AddLevel(Document doc, string name, double elevation)
		{
			using (var t = new Transaction(doc, "标高"))
			{
				bool own = !doc.IsModifiable;
				if (own) t.Start();
				Level level = Level.Create(doc, elevation);
				level.Name = name;
				var type = doc.Elements.OfType<ViewFamilyType>().First(v => v.ViewFamily == ViewFamily.FloorPlan);
				ViewPlan plan = ViewPlan.Create(doc, type.Id, level.Id);
				if (own) t.Commit();
				return plan;
			}
		}

		public static UIControlledApplication ControlledApplication(UIApplication app) => new UIControlledApplication(app);

		public static ExternalCommandData CommandData(UIApplication app) => new ExternalCommandData(app);

		/// <summary>Runs the raised external events in order, also those raised while running; returns how many ran.</summary>
		public static int RunRaisedEvents(UIApplication app)
		{
			int ran = 0;
			while (ExternalEvent.Raised.Count > 0)
			{
				ExternalEvent e = ExternalEvent.Raised.Dequeue();
				e.IsPending = false;
				if (!e.Runnable) continue;
				e.Handler.Execute(app);
				ran++;
			}
			return ran;
		}
	}
}
