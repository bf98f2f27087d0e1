/*
 * Manages inspector trays that are hosted as dockable panes in an Infragistics UltraDockManager.
 * It places inspectors into trays, saves the tray contents and the dock layout to XML, and
 * restores them. Each tray must be kept in step in three places: the _trays list, the parent
 * control's Controls, and the dock manager's ControlPanes, keyed by tray key. Load and
 * RestoreDefaultLayout first clear all three. They then rebuild the trays from XML, register a
 * pane for each tray, and apply a dock layout taken from a saved file, a default layout file, or a
 * built-in right-docked tab group. Visibility changes raised by trays are re-raised through this
 * class's own event.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Dorviza.Localization;

namespace Dorviza.InspectorManagement {

	public class InspectorManager {

		public event InspectorVisibilityNotice InspectorVisibilityChanged;

		private Control _parentControl;
		/// <summary>
		/// Holds the trays in display and persistence order; holds ucInspectorTray instances only,
		/// since other members cast the elements to that type.
		/// </summary>
		private ArrayList _trays = new ArrayList();
		private InspectorData _inspectorData;
		/// <summary>
		/// This initial value and the dock path below are replaced in the constructor by the file
		/// names from InspectorData, so they only matter until construction finishes.
		/// </summary>
		private string _inspectorSettingsPath = Application.StartupPath + "\\InspectorSettings.xml";
		private string _dockSettingsPath = Application.StartupPath + "\\DockSettings.xml";
		/// <summary>
		/// The default layout path is never overridden, so the fallback layout is always read from
		/// the application's startup folder.
		/// </summary>
		private string _dockDefaultSettingsPath = Application.StartupPath + "\\DefaultDockLayout.xml";
		private UltraDockManager _dockManager;
		/// <summary>
		/// Single quote, double quote and ampersand; IsValidTrayName rejects any name that contains
		/// one of them.
		/// </summary>
		private char[] _invalidChars = new char[] {'\'','\"','&'};
		/// <summary>
		/// Upper bound used by IsValidTrayNameLength; MaxInspectorTrayNameLength can change it
		/// without any range check.
		/// </summary>
		private int _maxTrayNameLength = 40;
		internal IInspectorFactory InspectorFactory;
		private LocalizedStrings loc_strings_ = new LocalizedStrings("Dorviza.InspectorManagement.ucInspectorStrings");
		/// <summary>
		/// Minimum pane width at the baseline font metrics in autoScaleDimension;
		/// ApplyUIScaleFactorInternal scales it by the current factor.
		/// </summary>
		private const int kMinimumPaneSize = 300;
		/// <summary>
		/// Baseline auto-scale dimensions; the scale factors are ratios against these values.
		/// </summary>
		private static readonly System.Drawing.SizeF autoScaleDimension = new System.Drawing.SizeF(6, 13);

		/// <summary>
		/// inspectorData must not be null, because its factory and file names are read here.
		/// </summary>
		public InspectorManager(Control parentControl, UltraDockManager dockManager, InspectorData inspectorData) {
			_parentControl = parentControl;
			_dockManager = dockManager;
			_inspectorData = inspectorData;
			InspectorFactory = _inspectorData.InspectorFactory;
			_inspectorSettingsPath = _inspectorData.InspectorFilename;
			_dockSettingsPath = _inspectorData.DockFilename;
			// set localized text
			Infragistics.Shared.ResourceCustomizer docking_strings = Infragistics.Win.UltraWinDock.Resources.Customizer;
			// Each call replaces the docking library's built-in text for a resource key with the
			// localized string looked up under the same key name.
			docking_strings.SetCustomizedString("AllowDropErrorMessage", loc_strings_.LS("AllowDropErrorMessage"));
			docking_strings.SetCustomizedString("AllowDropErrorMessageTitle", loc_strings_.LS("AllowDropErrorMessageTitle"));
			docking_strings.SetCustomizedString("ContextMenuAutoHide", loc_strings_.LS("ContextMenuAutoHide"));
			docking_strings.SetCustomizedString("ContextMenuDockable", loc_strings_.LS("ContextMenuDockable"));
			docking_strings.SetCustomizedString("ContextMenuFloating", loc_strings_.LS("ContextMenuFloating"));
			docking_strings.SetCustomizedString("ContextMenuHide", loc_strings_.LS("ContextMenuHide"));
			docking_strings.SetCustomizedString("ControlPanePropertyTabName", loc_strings_.LS("ControlPanePropertyTabName"));
			docking_strings.SetCustomizedString("DesignerDockControlsSelectedMessageTitle", loc_strings_.LS("DesignerDockControlsSelectedMessageTitle"));
			docking_strings.SetCustomizedString("DesignerUndockSelectedControlsMessage", loc_strings_.LS("DesignerUndockSelectedControlsMessage"));
			docking_strings.SetCustomizedString("DesignerVerbDockControls", loc_strings_.LS("DesignerVerbDockControls"));
			docking_strings.SetCustomizedString("DesignerVerbHideFloatingWindows", loc_strings_.LS("DesignerVerbHideFloatingWindows"));
			docking_strings.SetCustomizedString("DesignerVerbLoadSaveLayout", loc_strings_.LS("DesignerVerbLoadSaveLayout"));
			docking_strings.SetCustomizedString("DesignerVerbQuickHelp", loc_strings_.LS("DesignerVerbQuickHelp"));
			docking_strings.SetCustomizedString("DesignerVerbShowHiddenPanes", loc_strings_.LS("DesignerVerbShowHiddenPanes"));
			docking_strings.SetCustomizedString("DockableControlPaneUnpinnedState", loc_strings_.LS("DockableControlPaneUnpinnedState"));
			docking_strings.SetCustomizedString("DockablePanesPropertyPageTabCaption", loc_strings_.LS("DockablePanesPropertyPageTabCaption"));
			docking_strings.SetCustomizedString("DockControlsDlgCancel", loc_strings_.LS("DockControlsDlgCancel"));
			docking_strings.SetCustomizedString("DockControlsDlgDockedLocation", loc_strings_.LS("DockControlsDlgDockedLocation"));
			docking_strings.SetCustomizedString("DockControlsDlgGroupType", loc_strings_.LS("DockControlsDlgGroupType"));
			docking_strings.SetCustomizedString("DockControlsDlgOK", loc_strings_.LS("DockControlsDlgOK"));
			docking_strings.SetCustomizedString("DockControlsDlgSelectedControls", loc_strings_.LS("DockControlsDlgSelectedControls"));
			docking_strings.SetCustomizedString("DockControlsDlgTitle", loc_strings_.LS("DockControlsDlgTitle"));
			docking_strings.SetCustomizedString("InvalidGrabHandleExtent", loc_strings_.LS("InvalidGrabHandleExtent"));
			docking_strings.SetCustomizedString("LoadSaveDlgAction", loc_strings_.LS("LoadSaveDlgAction"));
			docking_strings.SetCustomizedString("LoadSaveDlgBinary", loc_strings_.LS("LoadSaveDlgBinary"));
			docking_strings.SetCustomizedString("LoadSaveDlgCancel", loc_strings_.LS("LoadSaveDlgCancel"));
			docking_strings.SetCustomizedString("LoadSaveDlgFileDialogDefaultExt", loc_strings_.LS("LoadSaveDlgFileDialogDefaultExt"));
			docking_strings.SetCustomizedString("LoadSaveDlgFileDialogFilter", loc_strings_.LS("LoadSaveDlgFileDialogFilter"));
			docking_strings.SetCustomizedString("LoadSaveDlgFileDialogLoadTitle", loc_strings_.LS("LoadSaveDlgFileDialogLoadTitle"));
			docking_strings.SetCustomizedString("LoadSaveDlgFileDialogSaveTitle", loc_strings_.LS("LoadSaveDlgFileDialogSaveTitle"));
			docking_strings.SetCustomizedString("LoadSaveDlgFilename", loc_strings_.LS("LoadSaveDlgFilename"));
			docking_strings.SetCustomizedString("LoadSaveDlgFormat", loc_strings_.LS("LoadSaveDlgFormat"));
			docking_strings.SetCustomizedString("LoadSaveDlgLoad", loc_strings_.LS("LoadSaveDlgLoad"));
			docking_strings.SetCustomizedString("LoadSaveDlgLoadLayout", loc_strings_.LS("LoadSaveDlgLoadLayout"));
			docking_strings.SetCustomizedString("LoadSaveDlgOK", loc_strings_.LS("LoadSaveDlgOK"));
			docking_strings.SetCustomizedString("LoadSaveDlgSave", loc_strings_.LS("LoadSaveDlgSave"));
			docking_strings.SetCustomizedString("LoadSaveDlgSaveLayout", loc_strings_.LS("LoadSaveDlgSaveLayout"));
			docking_strings.SetCustomizedString("LoadSaveDlgSummary", loc_strings_.LS("LoadSaveDlgSummary"));
			docking_strings.SetCustomizedString("LoadSaveDlgTitle", loc_strings_.LS("LoadSaveDlgTitle"));
			docking_strings.SetCustomizedString("LoadSaveDlgXML", loc_strings_.LS("LoadSaveDlgXML"));
			docking_strings.SetCustomizedString("MsgLoadLayout", loc_strings_.LS("MsgLoadLayout"));
			docking_strings.SetCustomizedString("MsgSaveLayout", loc_strings_.LS("MsgSaveLayout"));
			docking_strings.SetCustomizedString("NavigatorDefaultMdiListCaption", loc_strings_.LS("NavigatorDefaultMdiListCaption"));
			docking_strings.SetCustomizedString("NavigatorDefaultPaneListCaption", loc_strings_.LS("NavigatorDefaultPaneListCaption"));
			docking_strings.SetCustomizedString("PaneButtonToolTipClose", loc_strings_.LS("PaneButtonToolTipClose"));
			docking_strings.SetCustomizedString("PaneButtonToolTipMaximize", loc_strings_.LS("PaneButtonToolTipMaximize"));
			docking_strings.SetCustomizedString("PaneButtonToolTipMenu", loc_strings_.LS("PaneButtonToolTipMenu"));
			docking_strings.SetCustomizedString("PaneButtonToolTipMinimize", loc_strings_.LS("PaneButtonToolTipMinimize"));
			docking_strings.SetCustomizedString("PaneButtonToolTipPin", loc_strings_.LS("PaneButtonToolTipPin"));
			docking_strings.SetCustomizedString("PaneButtonToolTipRestoreDown", loc_strings_.LS("PaneButtonToolTipRestoreDown"));
			docking_strings.SetCustomizedString("PaneButtonToolTipRestoreUp", loc_strings_.LS("PaneButtonToolTipRestoreUp"));
			docking_strings.SetCustomizedString("PaneButtonToolTipUnpin", loc_strings_.LS("PaneButtonToolTipUnpin"));
			docking_strings.SetCustomizedString("PanePropPageDockedPanesText", loc_strings_.LS("PanePropPageDockedPanesText"));
			docking_strings.SetCustomizedString("PanePropPageDockedPanesToolTip", loc_strings_.LS("PanePropPageDockedPanesToolTip"));
			docking_strings.SetCustomizedString("PanePropPageFloatingPanesText", loc_strings_.LS("PanePropPageFloatingPanesText"));
			docking_strings.SetCustomizedString("PanePropPageFloatingPanesToolTip", loc_strings_.LS("PanePropPageFloatingPanesToolTip"));
			docking_strings.SetCustomizedString("PanePropPageUndockedPanesText", loc_strings_.LS("PanePropPageUndockedPanesText"));
			docking_strings.SetCustomizedString("PanePropPageUndockedPanesTooltip", loc_strings_.LS("PanePropPageUndockedPanesTooltip"));
			docking_strings.SetCustomizedString("QuickHelpDlgBody1", loc_strings_.LS("QuickHelpDlgBody1"));
			docking_strings.SetCustomizedString("QuickHelpDlgBody2", loc_strings_.LS("QuickHelpDlgBody2"));
			docking_strings.SetCustomizedString("QuickHelpDlgBody3", loc_strings_.LS("QuickHelpDlgBody3"));
			docking_strings.SetCustomizedString("QuickHelpDlgBody4", loc_strings_.LS("QuickHelpDlgBody4"));
			docking_strings.SetCustomizedString("QuickHelpDlgBody5", loc_strings_.LS("QuickHelpDlgBody5"));
			docking_strings.SetCustomizedString("QuickHelpDlgBody6", loc_strings_.LS("QuickHelpDlgBody6"));
			docking_strings.SetCustomizedString("QuickHelpDlgOk", loc_strings_.LS("QuickHelpDlgOk"));
			docking_strings.SetCustomizedString("QuickHelpDlgShowNextTime", loc_strings_.LS("QuickHelpDlgShowNextTime"));
			docking_strings.SetCustomizedString("QuickHelpDlgTitle", loc_strings_.LS("QuickHelpDlgTitle"));
			docking_strings.SetCustomizedString("QuickHelpDlgTopic1", loc_strings_.LS("QuickHelpDlgTopic1"));
			docking_strings.SetCustomizedString("QuickHelpDlgTopic2", loc_strings_.LS("QuickHelpDlgTopic2"));
			docking_strings.SetCustomizedString("QuickHelpDlgTopic3", loc_strings_.LS("QuickHelpDlgTopic3"));
			docking_strings.SetCustomizedString("QuickHelpDlgTopic4", loc_strings_.LS("QuickHelpDlgTopic4"));
			docking_strings.SetCustomizedString("QuickHelpDlgTopic5", loc_strings_.LS("QuickHelpDlgTopic5"));
			docking_strings.SetCustomizedString("QuickHelpDlgTopic6", loc_strings_.LS("QuickHelpDlgTopic6"));
			docking_strings.SetCustomizedString("UltraDockManagerActionList_P_CaptionStyle_DisplayName", loc_strings_.LS("UltraDockManagerActionList_P_CaptionStyle_DisplayName"));
			docking_strings.SetCustomizedString("UltraDockManagerActionList_P_LayoutStyle_DisplayName", loc_strings_.LS("UltraDockManagerActionList_P_LayoutStyle_DisplayName"));
			docking_strings.SetCustomizedString("UltraDockManagerActionList_P_ShowCloseButton_DisplayName", loc_strings_.LS("UltraDockManagerActionList_P_ShowCloseButton_DisplayName"));
			docking_strings.SetCustomizedString("UltraDockManagerActionList_P_ShowPinButton_DisplayName", loc_strings_.LS("UltraDockManagerActionList_P_ShowPinButton_DisplayName"));
			docking_strings.SetCustomizedString("UltraDockManagerActionList_P_UnpinnedTabStyle_DisplayName", loc_strings_.LS("UltraDockManagerActionList_P_UnpinnedTabStyle_DisplayName"));
			docking_strings.SetCustomizedString("UltraDockManagerActionList_P_WindowStyle_DisplayName", loc_strings_.LS("UltraDockManagerActionList_P_WindowStyle_DisplayName"));
		}

		public InspectorData InspectorData {
			get { return _inspectorData; }
		}

		public int MaxInspectorTrayNameLength {
			get { return _maxTrayNameLength; }
			set { _maxTrayNameLength = value;}
		}

		/// <summary>
		/// The factory receives this manager along with the key.
		/// </summary>
		public ucInspector GetInspector(string key) {
			return InspectorFactory.GetInspector(key, this);
		}


		public bool ShowInspector(string key) {
			return ShowInspector(GetInspector(key));
		}

		public bool ShowInspector(string key, float highlightInterval) {
			return ShowInspector(GetInspector(key), highlightInterval);
		}

		/// <summary>
		/// The blink is started before the inspector is placed, so it runs whether or not the
		/// placement below succeeds.
		/// </summary>
		public bool ShowInspector(ucInspector inspector, float highlightInterval) {
			// start blinking interval
			inspector.BlinkHeader(highlightInterval);
			return ShowInspector(inspector);
		}


		/// <summary>
		/// After the scan, tray holds the last visible tray seen. When the inspector is already in
		/// a tray, the method shows it there and returns early. If that first show reports failure,
		/// the tray is enlarged and the result of a second attempt is returned.
		/// </summary>
		public bool ShowInspector(ucInspector inspector) {
			ucInspectorTray tray = null;
			for (int i=0;i<_trays.Count;i++) {
				ucInspectorTray aTray = (ucInspectorTray)_trays[i];
				DockableControlPane aPane = _dockManager.ControlPanes[aTray.Key];
				if(aPane.IsVisible) {
					tray = aTray;
				}
				if(aTray.Contains(inspector)) {
					if(aTray.ShowInspector(inspector)) {
						return true;
					}
					else {
						EnlargeTray(aTray, inspector);
						return aTray.ShowInspector(inspector);
					}
				}
			}
			// add at first visible tray or the first tray or add a new tray
			if(tray == null) {
				if(_trays.Count > 0) {
					tray = (ucInspectorTray)_trays[0];
				}
				else {
					tray = AddTray(true);
				}
				ShowTray(tray);
			}
			// Index 0 puts the inspector at the top of the tray.
			tray.InsertInspector(inspector, 0);
			if(tray.ShowInspector(inspector)) {
				return true;
			}
			else {
				EnlargeTray(tray, inspector);
				return tray.ShowInspector(inspector);
			}
			
		}

		/// <summary>
		/// Returns false only when no pane is registered under the tray key. An already visible
		/// pane is left as it is, and the method returns true.
		/// </summary>
		public bool ShowTray(ucInspectorTray tray) {
			DockableControlPane pane = _dockManager.ControlPanes[tray.Key];
			if(pane == null)
				return false;
			if(!pane.IsVisible) {
				// A hidden pinned pane is shown and activated in place, while an unpinned pane is
				// flown out.
				if(pane.Pinned) {
					pane.Show();
					pane.Activate();
					// this is needed in order to force the pane to paint (else we have a gray pane)
					Application.DoEvents();
				}
				else {
					// The flyout opens at the pane's minimum size; for panes placed by
					// AddControlPaneToAreaPane that is 264 by 10.
					pane.FlyoutSize = pane.MinimumSize;
					pane.Flyout(true, true);
				}
			}
			return true;
		}

		/// <summary>
		/// Only a docked pane is resized, and its width is kept. Other docked states are left
		/// alone, yet the method still returns true.
		/// </summary>
		public bool EnlargeTray(ucInspectorTray tray, ucInspector inspector) {
			DockableControlPane pane = _dockManager.ControlPanes[tray.Key];
			if(pane == null)
				return false;
			if(pane.DockedState == DockedState.Docked) {
				// Example: an inspector 200 pixels tall makes the dock area 223 pixels tall.
				pane.DockAreaPane.Size = new System.Drawing.Size(pane.DockAreaPane.Size.Width, inspector.Height + 23); // 23 for caption height
				// this is needed in order to force the pane to paint (else we have a gray pane)
				Application.DoEvents();
			}
			return true;
		}

		/// <summary>
		/// The pane is looked up before it is removed from ControlPanes, so the same object can
		/// still be found in each dock area afterwards.
		/// </summary>
		public void RemoveTray(ucInspectorTray tray) {
			DockableControlPane pane = _dockManager.ControlPanes[tray.Key];
			// remove from DockManager
			_dockManager.ControlPanes.Remove(tray.Key);
			for(int i=0;i<_dockManager.DockAreas.Count;i++) {
				if(_dockManager.DockAreas[i].Contains(pane, false))
					_dockManager.DockAreas[i].Panes.Remove(tray.Key);
			}
			// remove from Parent
			_parentControl.Controls.Remove(tray);
			_trays.Remove(tray);
			// Unsubscribing stops the removed tray from raising this manager's visibility event.
			tray.InspectorVisibilityChanged -= new InspectorVisibilityNotice(this.tray_InspectorVisibilityChanged);
		}

		/// <summary>
		/// Order is list, event, parent, dock pane, then placement in the first dock area. A
		/// default dock area is created if none exists yet.
		/// </summary>
		public ucInspectorTray AddTray(ucInspectorTray tray) {
			_trays.Add(tray);
			tray.InspectorVisibilityChanged += new InspectorVisibilityNotice(this.tray_InspectorVisibilityChanged);
			// add to _parent
			AddTrayToParent(tray);
			// add to DockManager
			DockableControlPane pane = AddTrayToDockManager(tray);
			// add tray to the proper dockarea
			AddControlPaneToAreaPane(pane, GetDefaultAreaPane());
			return tray;
		}

		public ucInspectorTray AddTray(string key, string caption, string tabCaption) {
			ucInspectorTray tray = new ucInspectorTray(key, caption, tabCaption, this);
			AddTray(tray);
			return tray;
		}

		/// <summary>
		/// In silent mode a generated name serves as key, caption and tab caption. Otherwise the
		/// dialog supplies the tray, and the method returns null when the dialog is not confirmed.
		/// </summary>
		public ucInspectorTray AddTray(bool silent) {
			if(silent) {
				string key = GetNewTrayName();
				// key, text and tabCaption have the same value
				return AddTray(key,key,key);
			}
			else {
				AddTrayForm addForm = new AddTrayForm(this);
				if (DialogResult.OK == addForm.ShowDialog(_parentControl)) {
					return AddTray(addForm.InspectorTray);
				}
				return null;
			}
		}

		/// <summary>
		/// Linear search that returns the first tray whose key matches exactly, or null.
		/// </summary>
		public ucInspectorTray GetTray(string key) {
			for(int i=0;i<_trays.Count;i++) {
				ucInspectorTray tray = (ucInspectorTray)_trays[i];
				if (tray.Key == key) {
					return tray;
				}				
			}
			return null;
		}

		/// <summary>
		/// After OK, the pane's tab and caption texts are refreshed from the tray's current
		/// TabCaption and Caption. The pane is still found by the tray's Key.
		/// </summary>
		public bool RenameTray(ucInspectorTray tray) {
			RenameTrayForm renameForm = new RenameTrayForm(this, tray);
			if(DialogResult.OK == renameForm.ShowDialog(_parentControl)) {
				DockableControlPane pane = _dockManager.ControlPanes[tray.Key];
				pane.TextTab = tray.TabCaption;
				pane.Text = tray.Caption;
				return true;
			}
			return false;
		}

		public int TrayCount() {
			return _trays.Count;
		}

		/// <summary>
		/// An index outside the list makes ArrayList throw ArgumentOutOfRangeException.
		/// </summary>
		public ucInspectorTray GetTray(int index) {
			return (ucInspectorTray)_trays[index];		
		}

		/// <summary>
		/// Builds one tray from each Tray child element and appends it to _trays. It does not
		/// register panes with the dock manager, so callers must follow up with
		/// AddTraysToDockManager.
		/// </summary>
		public void CreateInspectorsFromXML(XmlElement theNode) {
			foreach(XmlNode node in theNode.SelectNodes("./Tray")) {
				ucInspectorTray tray = new ucInspectorTray(this);
				tray.XDepersist(node);
				_trays.Add(tray);
				tray.InspectorVisibilityChanged += new InspectorVisibilityNotice(this.tray_InspectorVisibilityChanged);
			}
			// Adds every tray in _trays to the parent, so callers clear the list first to avoid
			// adding existing trays twice.
			AddTraysToParent();
		}

		/// <summary>
		/// Order matters: clear the old state, rebuild the trays from the factory default, register
		/// their panes, then lay them out.
		/// </summary>
		public void RestoreDefaultLayout() {
			Clear();
			CreateInspectorsFromXML(InspectorFactory.GetDefaultConfig());
			AddTraysToDockManager();
			LoadDefaultDockArea();
		}

		public void SaveInspectorFile() {
			SaveInspectorFile(null);
		}

		/// <summary>
		/// A null path means the configured inspector file. Any save error is swallowed, so a
		/// failed write leaves the earlier file in place and gives no signal.
		/// </summary>
		public void SaveInspectorFile(string inspectorSettingsPath) {
			if (inspectorSettingsPath == null)
				inspectorSettingsPath = _inspectorSettingsPath;
			XmlDocument doc = new XmlDocument();
			XmlElement ndTrays = doc.CreateElement("Trays");
			foreach(ucInspectorTray tray in _trays) {
				tray.XPersist(doc, ndTrays);
			}
			doc.AppendChild(ndTrays);

			try
			{
				doc.Save(inspectorSettingsPath);
			}
			catch(Exception)
			{
			}

		}

		public void Save() {
			Save(null, null);
		}

		/// <summary>
		/// Each half runs only when its InspectorData flag is set, and null paths fall back to the
		/// configured files. Errors while saving the dock layout are swallowed, as they are for the
		/// inspector file.
		/// </summary>
		public void Save(string inspectorSettingsPath, string dockSettingsPath) {
			if (_inspectorData.SaveInspectorData)
				SaveInspectorFile(inspectorSettingsPath);
			if (_inspectorData.SaveDockData) {
				if (dockSettingsPath == null) {
					dockSettingsPath = _dockSettingsPath;
				}
				try {
					_dockManager.SaveAsXML(dockSettingsPath);
				}
				catch(Exception) {
				}
			}
		}

		/// <summary>
		/// The copy follows list order, and it works because every element is a Control.
		/// </summary>
		public Control[] GetTrayControls() {
			Control[] controlsArray = new Control[_trays.Count];
			_trays.CopyTo(controlsArray,0);
			return controlsArray;
		}

		public void Load() {
			Load(_inspectorSettingsPath, _dockSettingsPath);
		}

		/// <summary>
		/// The saved dock layout is applied only when the trays themselves came from the saved
		/// inspector file. When the factory default trays are used, the default layout is loaded
		/// instead.
		/// </summary>
		public void Load(string inspectorSettingsPath, string dockSettingsPath) {
			bool haveInspectorFile = true;

			Clear();
			bool validInspectorFile = false;
			if (File.Exists(inspectorSettingsPath)) {
				XmlDocument doc = new XmlDocument();
				try {
					doc.Load(inspectorSettingsPath);
					CreateInspectorsFromXML(doc.DocumentElement);
					validInspectorFile = true;
				}
				catch {
					// Discards any trays read before the failure, so the default configuration
					// starts from an empty list.
					_trays.Clear();
				}
			}
			if (!validInspectorFile) {
				CreateInspectorsFromXML(InspectorFactory.GetDefaultConfig());
				haveInspectorFile = false;
			}
			AddTraysToDockManager();
			bool validDockFile = false;
			// The non-short-circuit & evaluates File.Exists even when haveInspectorFile is false;
			// the result is the same as with &&.
			if (File.Exists(dockSettingsPath) & haveInspectorFile) {
				try {
					_dockManager.LoadFromXML(dockSettingsPath);
					foreach (DockableControlPane pane in _dockManager.ControlPanes) {
						// translate the name here, its location in the xml file) hence we cannot translate at skin level
						// the translated string will reach the formatting event where the text will be copied to the pane's caption
						pane.TextTab = pane.Text = InspectorFactory.GetTranslatedString(pane.Text);
					}
					validDockFile = true;
				}
				catch {
					// A partly applied layout is cleared before falling back to the default
					// layout.
					_dockManager.DockAreas.Clear();
				}
			}
			if (!validDockFile) {
				LoadDefaultDockArea();
			}
		}


		/// <summary>
		/// The factor is current over baseline; for example, dimensions of 12 by 26 give 2 by 2,
		/// which makes the minimum pane width 600.
		/// </summary>
		public void ApplyUIScaleFactor(System.Drawing.SizeF currentAutoScaleDimensions) {
			ApplyUIScaleFactorInternal(new System.Drawing.SizeF(currentAutoScaleDimensions.Width / autoScaleDimension.Width, currentAutoScaleDimensions.Height / autoScaleDimension.Height));
		}

		/// <summary>
		/// The inverse ratio; for example, dimensions of 12 by 26 give 0.5, which makes the
		/// computed minimum width 150.
		/// </summary>
		public void RemoveUIScaleFactor(System.Drawing.SizeF currentAutoScaleDimensions) {
			ApplyUIScaleFactorInternal(new System.Drawing.SizeF(autoScaleDimension.Width / currentAutoScaleDimensions.Width, autoScaleDimension.Height / currentAutoScaleDimensions.Height));
		}

		public void Dispose() {
			InspectorFactory.Dispose();
		}

		/// <summary>
		/// The minimum width is only ever raised, never lowered. With a factor of 2, a 264 minimum
		/// becomes 600, and narrower panes are widened to it. A later factor of 0.5 computes 150,
		/// which is below 600, so nothing changes. Heights are not touched.
		/// </summary>
		private void ApplyUIScaleFactorInternal(System.Drawing.SizeF scaleFactor) {
			if(_dockManager != null) {
				foreach (DockableControlPane pane in _dockManager.ControlPanes) {
					int paneMinimumSizeWidth = (int)System.Math.Round(kMinimumPaneSize * scaleFactor.Width);

					if (pane.MinimumSize.Width < paneMinimumSizeWidth) {
						pane.MinimumSize = new System.Drawing.Size(paneMinimumSizeWidth, pane.MinimumSize.Height);
					}
					if (pane.Size.Width < pane.MinimumSize.Width) {
						pane.Size = new System.Drawing.Size(pane.MinimumSize.Width, pane.Size.Height);
					}
				}
			}
		}

		/// <summary>
		/// Tries the default layout file first, translating pane texts just as Load does. It builds
		/// the layout in code when the file is missing or fails to load.
		/// </summary>
		private void LoadDefaultDockArea() {
			bool validFile = false;
			if (File.Exists(_dockDefaultSettingsPath)) {
				try {
					_dockManager.LoadFromXML(_dockDefaultSettingsPath);
					foreach (DockableControlPane pane in _dockManager.ControlPanes) {
						// translate the name here, its location in the xml file) hence we cannot translate at skin level
						// the translated string will reach the formatting event where the text will be copied to the pane's caption
						pane.TextTab = pane.Text = InspectorFactory.GetTranslatedString(pane.Text);
					}
					validFile = true;
				}
				catch {
					_dockManager.DockAreas.Clear();
				}
			}
			if (!validFile) {
				CreateDefaultDockArea();
			}
		}

		/// <summary>
		/// Docks one tab-group area on the right, adds every registered pane to it, then unpins it
		/// so that the panes auto-hide.
		/// </summary>
		private void CreateDefaultDockArea() {
			DockAreaPane areaPane = _dockManager.DockAreas.Add(DockedLocation.DockedRight, "Default");
			areaPane.ChildPaneStyle = ChildPaneStyle.TabGroup;
			areaPane.Settings.Appearance.BackColor = System.Drawing.SystemColors.ControlLight;
			areaPane.Settings.Appearance.BorderColor = System.Drawing.SystemColors.ControlDarkDark;
			areaPane.Settings.BorderStylePane = Infragistics.Win.UIElementBorderStyle.InsetSoft;
			// add the panes to the area
			AddControlPanesToAreaPane(areaPane);
			areaPane.Unpin();
		}

		private void AddControlPanesToAreaPane(DockAreaPane areaPane) {
			foreach(DockableControlPane pane in _dockManager.ControlPanes) {
				AddControlPaneToAreaPane(pane, areaPane);
			}
		}

		/// <summary>
		/// Flyout size, size and minimum size all become 264 by 10, which later sets the flyout
		/// size used by ShowTray.
		/// </summary>
		private void AddControlPaneToAreaPane(DockableControlPane controlPane, DockAreaPane areaPane) {
			areaPane.Panes.Add(controlPane);
			System.Drawing.Size fixedSize = new System.Drawing.Size(264, 10);
			controlPane.FlyoutSize = fixedSize;
			controlPane.Size = fixedSize;
			controlPane.MinimumSize = fixedSize;
		}

		/// <summary>
		/// Returns the first dock area, creating the default area when there are none.
		/// </summary>
		private DockAreaPane GetDefaultAreaPane() {
			if (_dockManager.DockAreas.Count == 0) {
				CreateDefaultDockArea();
			}
			return _dockManager.DockAreas[0];
		}

		private void RemoveDockAreas() {
			_dockManager.DockAreas.Clear();
		}


		/// <summary>
		/// Registers a pane for each tray without placing it in a dock area; a loaded layout or
		/// CreateDefaultDockArea does the placement.
		/// </summary>
		private void AddTraysToDockManager() {
			foreach(ucInspectorTray tray in _trays) {
				DockableControlPane pane = _dockManager.ControlPanes.Add(tray.Key, tray.Caption, tray);
				pane.TextTab = tray.TabCaption;
			}
		}

		private DockableControlPane AddTrayToDockManager(ucInspectorTray tray) {
			DockableControlPane pane = _dockManager.ControlPanes.Add(tray.Key, tray.Caption, tray);
			pane.TextTab = tray.TabCaption;
			return pane;
		}

		/// <summary>
		/// Removes the panes by tray key, so it must run while _trays still holds the trays.
		/// </summary>
		private void RemoveTraysFromDockManager() {
			foreach(ucInspectorTray tray in _trays) {
				_dockManager.ControlPanes.Remove(tray.Key);
			}
		}

		private void AddTraysToParent() {
			foreach(ucInspectorTray tray in _trays) {
				AddTrayToParent(tray);
			}
		}

		private void AddTrayToParent(ucInspectorTray tray) {
			_parentControl.Controls.Add(tray);
		}

		/// <summary>
		/// Also relies on _trays still holding the trays, as Clear arranges.
		/// </summary>
		private void RemoveTraysFromParent() {
			foreach(Control tray in _trays) {
				_parentControl.Controls.Remove(tray);
			}
		}

		/// <summary>
		/// Builds three trays with fixed keys and fills them with inspectors from the factory. It
		/// adds them to the list and the parent, but does not register them with the dock manager.
		/// </summary>
		private void CreateDefaultTrays() {
			ucInspectorTray display = new ucInspectorTray("Display", "Display", "Display", this);
			display.Name = "ucDisplay";
			_trays.Add(display);
			display.InspectorVisibilityChanged += new InspectorVisibilityNotice(tray_InspectorVisibilityChanged);
			ucInspectorTray modeling = new ucInspectorTray("Modeling", "Modeling", "Modeling", this);
			modeling.Name = "ucModeling";
			_trays.Add(modeling);
			modeling.InspectorVisibilityChanged += new InspectorVisibilityNotice(tray_InspectorVisibilityChanged);
			ucInspectorTray organization = new ucInspectorTray("Organization", "Organization", "Organization", this);
			organization.Name = "ucOrganization";
			_trays.Add(organization);
			organization.InspectorVisibilityChanged += new InspectorVisibilityNotice(tray_InspectorVisibilityChanged);
			AddTraysToParent();

			ArrayList modelInspectors = new ArrayList();
			modelInspectors.Add(InspectorFactory.GetInspector("Components", this));
			modelInspectors.Add(InspectorFactory.GetInspector("Materials", this));
			modelInspectors.Add(InspectorFactory.GetInspector("MaterialEditor", this));
			modelInspectors.Add(InspectorFactory.GetInspector("EntityInfo", this));
			modelInspectors.Add(InspectorFactory.GetInspector("SoftenEdges", this));
			modeling.Inspectors = modelInspectors;
			ArrayList org = new ArrayList();
			org.Add(InspectorFactory.GetInspector("Outliner", this));
			org.Add(InspectorFactory.GetInspector("Layers", this));
			organization.Inspectors = org;
			ArrayList disp = new ArrayList();
			disp.Add(InspectorFactory.GetInspector("Scenes", this));
			disp.Add(InspectorFactory.GetInspector("Styles", this));
			disp.Add(InspectorFactory.GetInspector("Animations", this));
			display.Inspectors = disp;
		}

		/// <summary>
		/// Panes and parent controls are removed while _trays still lists the trays, and the list
		/// is cleared last. Clearing it first would leave their panes and controls behind.
		/// </summary>
		private void Clear() {
			RemoveTraysFromDockManager();
			RemoveTraysFromParent();
			RemoveDockAreas();
			_trays.Clear();
		}

		/// <summary>
		/// Re-raises the tray's notification with the tray's own sender and arguments.
		/// </summary>
		private void tray_InspectorVisibilityChanged(object sender, InspectorVisibilityEventArgs e) {
			OnInspectorVisibilityChanged(sender, e);
		}

		private void OnInspectorVisibilityChanged(object sender, InspectorVisibilityEventArgs e) {
			// The null check covers the case where nobody has subscribed.
			if(InspectorVisibilityChanged!=null)
				InspectorVisibilityChanged(sender, e);
		}

		/// <summary>
		/// Formats the localized pattern with index 1, 2, 3 and so on, and returns the first result
		/// that IsNewTrayName accepts.
		/// </summary>
		internal string GetNewTrayName() {
			string newTrayName;
			const string inspectorTrayName = "inspector.name.tray_name";
			int index = 1;
			do {
				newTrayName = string.Format(loc_strings_.LS(inspectorTrayName), index);
				++index;
			} while (!IsNewTrayName(newTrayName));
			return newTrayName;
		}

		/// <summary>
		/// Spaces are stripped before comparing with tray keys, so a name differing from an
		/// existing key only by spaces counts as taken.
		/// </summary>
		internal bool IsNewTrayName(string name) {
			return (GetTray(name.Replace(" ","")) == null);
		}

		/// <summary>
		/// Returns false when the name is empty or all spaces, or contains a quote, a double quote
		/// or an ampersand. For example, three spaces reduce to an empty string and are rejected.
		/// </summary>
		internal bool IsValidTrayName(string name) {
			string newName = name.Replace(" ","");
			if (newName.Length == 0) {
				return false;
			}
			else if (newName.IndexOfAny(_invalidChars) != -1) {
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// Spaces count toward the length here, unlike in the other name checks; with the default
		/// limit, a 41-character name fails.
		/// </summary>
		internal bool IsValidTrayNameLength(string name) {
			return name.Length <= _maxTrayNameLength;
		}
	}
}
