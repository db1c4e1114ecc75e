/*
 * Revit external application that builds the add-in's ribbon from RibbonConfig.json at startup and
 * installs keyboard and mouse hooks for this process. A double-click on one selected element named
 * "叠合楼板", or on an assembly containing one, stores it in GlobalElement and opens a floor-slab
 * window loaded with the data saved on that element. That window is handed two external events for
 * creating and modifying slabs. Right mouse release and one key release press Revit's Finish
 * button through Win32 messages to end a multi-selection. GlobalWnd and GlobalElement are public
 * statics, and OnShutdown detaches the hooks and clears them.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using Gma.System.MouseKeyHook;
using Newtonsoft.Json.Linq;
using PCBIM.Event;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Logger;
using PCBIM.UI;
using PCBIM.UI.FloorSlab;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Interop;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Image = System.Drawing.Image;
using Bitmap = System.Drawing.Bitmap;
using System.Windows.Input;
using log4net;
using altelor.pcbim;

namespace PCBIM.ExApp
{
#pragma warning disable 582
    [TransactionAttribute(TransactionMode.Manual)]
	class Subscribe : IExternalApplication
	{
		#region Fileds
		/// <summary>
		/// Win32 button-click message that CompleteMultiSelection sends to the Finish button it
		/// finds.
		/// </summary>
		private const uint BM_CLICK = 245;
		private UIControlledApplication _application;
		/// <summary>
		/// Set by reflection in OnStartup; the double-click handler reaches the active document
		/// through it, and the hooks are only installed after it is set.
		/// </summary>
		private UIApplication _uiapp;
        private ExternalEvent _createFloorSlabEvent = null;
        private ExternalEvent _modifyFloorSlabEvent = null;
        private IKeyboardMouseEvents _GlobalHook;
        /// <summary>
        /// The single floor-slab window opened by ShowWnd; each new one closes the previous one,
        /// and OnShutdown sets it to null.
        /// </summary>
        public static IWnd GlobalWnd { get; set; }
        public static Dictionary<Element, byte[]> DWGByteData { get; set; }
		/// <summary>
		/// Element picked by the last handled double-click: the selected slab, the slab member of a
		/// selected assembly (or the assembly when no member matches), or null for anything else.
		/// </summary>
		public static Element GlobalElement { get; set; }
		/// <summary>
		/// Becomes true only when the ribbon config contains a button named "变更模式"; nothing here
		/// sets it back.
		/// </summary>
		public static bool IsDesignMode { get; set; }
		#endregion
		public Result OnShutdown(UIControlledApplication application)
		{
			Unsubscribe();
			return Result.Succeeded;
		}
		public Result OnStartup(UIControlledApplication application)
		{
			_application = application;
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod;
			// The UIApplication comes from calling the non-public getUIApplication member through
			// reflection; the hook handlers need it for ActiveUIDocument.
			_uiapp = (UIApplication)_application.GetType().InvokeMember("getUIApplication", flags, Type.DefaultBinder, _application, null);
            // Logging is configured first, then the ribbon is built, and the hooks go in last, so
            // no handler runs before _uiapp and the external events exist.
            ObleNix.InitLog();
            CreateRibbon();
			SubscribeEvent();
			
			return Result.Succeeded;
		}
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName aName = new AssemblyName(args.Name);
            var libLocation = @"C:\programdata\Autodesk\Revit\Addins\2018\PCBIM";
            return Assembly.LoadFrom(Path.Combine(libLocation, $"{aName}.dll"));
        }
        private void CreateRibbon()
		{
			// The whole config is read as UTF-8 text; a missing file or malformed JSON throws out
			// of OnStartup.
			var path = File.ReadAllText(Path.Combine(App.Instance.ConfigPath, @"RibbonConfig.json"), Encoding.UTF8);
			string test = Regex.Unescape(path);
			// The top level is an array of tabs, each with RibbonTab and RibbonPanel keys; every
			// RibbonTab value creates a new Revit tab.
			JArray jarray = JArray.Parse(path);
			foreach (var item in jarray)
			{
				var rabTab = item["RibbonTab"].ToString();
				_application.CreateRibbonTab(rabTab);
				var rabPanel = item["RibbonPanel"].ToString();
				// RibbonPanel is turned back into JSON text and parsed again as an array of
				// panels, each with Name and PushButton keys.
				JArray jarray_rabPanel = JArray.Parse(rabPanel);
				foreach (var item1 in jarray_rabPanel)
				{
					var rabPanelName = item1["Name"].ToString();
					var ribonPanel = _application.CreateRibbonPanel(rabTab, rabPanelName);

					//隐藏笨重的Revit原生类型选项卡
					if (rabPanelName.Contains("类型") && !rabPanelName.Contains("楼板"))
					{
						ribonPanel.Visible = false;
					}

					// A panel whose PushButton text is empty is kept but gets no buttons.
					var pushButton = item1["PushButton"].ToString();
					if (string.IsNullOrEmpty(pushButton))
						continue;
					JArray jarray_pushButton = JArray.Parse(pushButton);
					// Small buttons waiting to be stacked; the list is created per panel, so
					// pending buttons never move into another panel.
					List<PushButtonData> pushButtonDatas = new List<PushButtonData>();
					for (var i = 0; i < jarray_pushButton.Count; i++)
					{
						var button = jarray_pushButton[i];
						var buttonName = button["Name"].ToString();
						var assemblyName = button["AssemblyName"].ToString();
						var className = button["ClassName"].ToString();
						var imagePath = button["ImagePath"].ToString();
						var isStack = button["IsStack"].ToString();
						var isSplit = button["IsSplit"].ToString();
						// An entry with IsSplit "true" only names a new split button, and the
						// consecutive IsSplit entries after it become its push buttons. Example:
						// S, A, B marked split and then C not split give split button S holding A
						// and B, and C goes through the outer loop as usual.
						if (isSplit.Equals("true"))
						{
							var spliteButton = new SplitButtonData(buttonName, buttonName);
							var sBtn = ribonPanel.AddItem(spliteButton) as SplitButton;
							// Consumes entries up to the last one at most; the outer loop's own
							// increment then moves past the run.
							for (; i != jarray_pushButton.Count - 1;)
							{
								i++;
								button = jarray_pushButton[i];
								buttonName = button["Name"].ToString();
								assemblyName = button["AssemblyName"].ToString();
								className = button["ClassName"].ToString();
								imagePath = button["ImagePath"].ToString();
								isSplit = button["IsSplit"].ToString();
								if (isSplit.Equals("true"))
								{
									var pushBtn = sBtn.AddPushButton(new PushButtonData(buttonName, buttonName, assemblyName,
										className));
									pushBtn.LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(imagePath));

								}
								else
								{
									// Steps back one entry so the outer loop's increment lands on
									// this non-split entry and handles it normally.
									i--;
									break;
								}
							}

							continue;
						}


						PushButtonData rabPButtonData = new PushButtonData(buttonName, buttonName, assemblyName, className);
						// Stacked buttons take the small Image and go in three at a time: adding
						// the third pending one calls AddStackedItems and empties the list.
						if (isStack.Equals("true"))
						{
                            
							rabPButtonData.Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(imagePath));
							pushButtonDatas.Add(rabPButtonData);
							if (pushButtonDatas.Count == 3)
							{
								ribonPanel.AddStackedItems(pushButtonDatas[0], pushButtonDatas[1], pushButtonDatas[2]);
                                pushButtonDatas.Clear();
							}
							continue;
						}
						else if (isStack.Equals("false"))
						{
							rabPButtonData.LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(imagePath));
							// Before a large button is added, exactly two pending stacked buttons
							// are flushed as a two-item stack, so ribbon order follows the config.
							if (pushButtonDatas.Count == 2)
							{
								ribonPanel.AddStackedItems(pushButtonDatas[0], pushButtonDatas[1]);
								pushButtonDatas.Clear();
							}
							var ribbonItem = ribonPanel.AddItem(rabPButtonData);
					        // The "变更模式" button is added but hidden, and its presence turns
					        // IsDesignMode on.
					        if (buttonName.Equals("变更模式"))
					        {
						        IsDesignMode = true;
						        ribbonItem.Visible = false;
					        }
                        }
					}
					// Flushes a last pair of stacked buttons left over at the end of the panel.
					if (pushButtonDatas.Count == 2)
					{
						ribonPanel.AddStackedItems(pushButtonDatas[0], pushButtonDatas[1]);
						pushButtonDatas.Clear();
					}
				}
			}
		}
        private void SubscribeEvent()
        {
            // Both external events are created once at startup and passed to every floor-slab
            // window in ShowWnd.
            _createFloorSlabEvent = ExternalEvent.Create(new PCBIM.Event.FloorSlabEvent.CreateFloorSlabEvent());
            _modifyFloorSlabEvent = ExternalEvent.Create(new PCBIM.Event.FloorSlabEvent.ModifyFloorSlabEvent());

            //监听鼠标左键双击选择DWG
            _GlobalHook = Hook.AppEvents();
            // Hook.AppEvents only catches input inside this process; Unsubscribe removes these
            // three handlers again.
            _GlobalHook.KeyUp += GlobalHookKeyUpExt;
            _GlobalHook.MouseDoubleClick += M_GlobalHook_MouseDoubleClick;
            _GlobalHook.MouseUpExt += GlobalHookMouseUpExt;
        }

	    private void Unsubscribe()
        {
            // Statics are cleared first; the handlers are detached before the hook is disposed.
            GlobalWnd = null;
            GlobalElement = null;
			_createFloorSlabEvent = null;
			_modifyFloorSlabEvent = null;

	        _GlobalHook.KeyUp -= GlobalHookKeyUpExt;
			_GlobalHook.MouseDoubleClick -= M_GlobalHook_MouseDoubleClick;
			_GlobalHook.MouseUpExt -= GlobalHookMouseUpExt;
			_GlobalHook.Dispose();
		}
	    private void GlobalHookMouseUpExt(object sender, MouseEventExtArgs e)
	    {
		    if (e.Button == System.Windows.Forms.MouseButtons.Right)
		    {
			    CompleteMultiSelection();
		    }
	    }
	    private void GlobalHookKeyUpExt(object sender, System.Windows.Forms.KeyEventArgs e)
	    {
		    // Key code 32 completes the selection through the same routine as a right mouse
		    // release.
		    if (e.KeyValue == 32)
		    {
			    CompleteMultiSelection();
		    }
		    else if (e.KeyValue == 27)
		    {

		    }
	    }
		private void CompleteMultiSelection()
		{
			// Searches the child windows of Revit's main window for a button captioned "完成" or
			// "Finish", so both Chinese and English interfaces match.
			IntPtr ptr = Autodesk.Windows.ComponentManager.ApplicationWindow;
			List<IntPtr> ptrCollection = new List<IntPtr>();
			var result = WindowsHelper.EnumChildWindows(ptr, (hwnd, l) =>
			 {
				 var builder = new StringBuilder(200);
				 WindowsHelper.GetWindowText(hwnd, builder, builder.Capacity);
				 var className = new StringBuilder(200);
				 WindowsHelper.GetClassName(hwnd, className, className.Capacity);
				 if ((builder.ToString().Equals("完成") || builder.ToString().Equals("Finish")) && className.ToString().Contains("Button"))
				 {
					 ptrCollection.Add(hwnd);
					 // Returning false stops the enumeration at the first match, so the list holds
					 // at most one handle.
					 return false;
				 }
				 return true;
			 }, new IntPtr(0));

			var completeBtn = ptrCollection.FirstOrDefault();
			WindowsHelper.SendMessage(completeBtn, BM_CLICK, 0, 0);

		}
		//捕获双击，自动选择DWG图层（一定要最简洁的方式，用最简单的方式欺骗Revit）
		private void M_GlobalHook_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // Login is checked on every double-click; if it fails, the else branch restores
                // Revit's normal double-click editing.
                frmBase frmLogin = new frmBase(false);
                if (frmLogin.CheckLogin())
                {
                    if (_uiapp.ActiveUIDocument == null)
                    {
                        return;
                    }
                    Selection selection = _uiapp.ActiveUIDocument.Selection;
                    ICollection<ElementId> elementIds = selection.GetElementIds();

                    // While logged in, double-clicking a family element or a sketch is set not to
                    // open an editor, and this stays in effect until a double-click while logged
                    // out.
                    DoubleClickOptions options = DoubleClickOptions.GetDoubleClickOptions();
                    options.SetAction(DoubleClickTarget.FamilyElement, DoubleClickAction.DoNotEdit);
                    options.SetAction(DoubleClickTarget.Sketch, DoubleClickAction.DoNotEdit);
                    DoubleClickOptions.SetDoubleClickOptions(options);

                    // Only a selection of exactly one element is handled; an empty or larger
                    // selection leaves GlobalElement as it was.
                    if (elementIds.Count == 1)
                    {
                        GlobalElement =
                            _uiapp.ActiveUIDocument.Document.GetElement(
                                elementIds.First());

						// For an assembly (category "部件"), its first member named "叠合楼板" takes its
						// place; if none matches, the assembly stays in GlobalElement and ShowWnd
						// returns unless the assembly itself holds slab data.
						if (GlobalElement.Category.Name == "部件")
						{
							AssemblyInstance instance = GlobalElement as AssemblyInstance;
							ICollection<ElementId> eCol = instance.GetMemberIds();
							foreach (var item in eCol)
							{
								var element = _uiapp.ActiveUIDocument.Document.GetElement(item);
								if (element.Name == "叠合楼板")
								{
									GlobalElement = element;
									break;
								}
							}
							ShowWnd(_uiapp.ActiveUIDocument.Document);
						}
						else if (GlobalElement.Name == "叠合楼板")
                        {
                            ShowWnd(_uiapp.ActiveUIDocument.Document);
                        }
						else
						{
							// Any other element is cleared, so GlobalElement never keeps a
							// non-slab element.
							GlobalElement = null;
						}
						// Sends key code 27 with flag 0 and then with flag 2 after every
						// single-element double-click, whether or not a window opened.
						WindowsHelper.keybd_event(27, 0, 0, 0);
						WindowsHelper.keybd_event(27, 0, 2, 0);
					}
                }
                else
                {
                    DoubleClickOptions options = DoubleClickOptions.GetDoubleClickOptions();
                    options.SetAction(DoubleClickTarget.FamilyElement, DoubleClickAction.EditFamily);
                    options.SetAction(DoubleClickTarget.Sketch, DoubleClickAction.EditSketch);
                    DoubleClickOptions.SetDoubleClickOptions(options);
                }
            }
            catch (Exception exception)
            {
                // Exceptions are shown in a message box and not rethrown, so none escapes from the
                // input hook callback.
                System.Windows.Forms.MessageBox.Show(exception.Message);
            }
        }

		private void ShowWnd(Document doc)
		{
            // Reads the string stored on the element under FloorSlabPublic.SCHEMADATANAME; an
            // empty result means there is no slab data and nothing opens.
            string strData = RvModify.ReadDataInInstance(GlobalElement,
                PCBIM.Helper.Public.FloorSlabPublic.SCHEMADATANAME);
			
			if (string.IsNullOrEmpty(strData))
			{ 
				return;
			}
			// RvPublic.CheckFloorPlan must also pass for the document before a window opens.
			if (!RvPublic.CheckFloorPlan(doc))
			{
				return;
			}
			// Closes any earlier window, so only one floor-slab window is open at a time.
			if (GlobalWnd!=null)
			{
				GlobalWnd.Close();
			}
			// The new window gets the document, the stored data and both external events, through
			// which it can ask for slab creation or modification.
			GlobalWnd = new FloorSlabWnd(doc, strData, false);
			GlobalWnd.CreateEvent = _createFloorSlabEvent;
			GlobalWnd.ModifyEvent = _modifyFloorSlabEvent;
			GlobalWnd.Show();
		}
	}
#pragma warning restore 582
}
