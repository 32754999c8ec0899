/*
 * Runs a launcher window. BuildMenu wires menu items to handlers that open pages, show dialogs or
 * start another program. OnFormLoad may first try ResumeGame and then LoadOrStartGame. Starting a
 * program goes through LaunchProcess, which ends the whole process with Environment.Exit once
 * Process.Start succeeds. BeginPlayback configures the ServerClient in Board and starts a 500 ms
 * timer, and each tick drains Board's records one by one.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

internal sealed class ExportRow
{
	public string Key;
	public int Position;
	public string Label;
	public string Detail;
	public string Note;
	public string Tag;
	public string Comment;
	public int Priority;

	public ExportRow()
	{
	}

	//ToString
	public override string ToString()
	{
		// Joins Key, Label, Detail, Note, Tag and Comment with one shared separator; Position and
		// Priority are left out of the text.
		return this.Key + 
			StringDecoder.tg(1912883195) + this.Label + 
			StringDecoder.tg(1912883195) + this.Detail + 
			StringDecoder.tg(1912883195) + this.Note + 
			StringDecoder.tg(1912883195) + this.Tag + 
			StringDecoder.tg(1912883195) + this.Comment;
	}
}

public sealed class MainForm2 : Form
{
	public ServerClient Board;
	public ProgressTracker Progress;
	/// <summary>
	/// Environment.TickCount of the last check that IsRecentlyTriggered let through; zero means
	/// none yet.
	/// </summary>
	public int LastCheckTick;

	private IContainer components;

	private Timer timer;

	public bool AutoRefresh = true;
	/// <summary>
	/// Passed to UpdateChecker as MinimumVersion and appended to a launched program's arguments
	/// when not empty; LoadOrStartGame clears it when the user chooses a name.
	/// </summary>
	public string ExtraArguments = string.Empty;

	public MainForm2()
	{
		this.InitializeComponent();
		this.Board = new ServerClient();
		this.Progress = new ProgressTracker();
	}

	private void OnFormLoad(object sender, EventArgs e)
	{
		if (AppState.Session == null)
		{
			return;
		}

		if (this.AutoRefresh)
		{
			// Each of these returns true only after it has launched and closed the form, so the
			// rest of loading is skipped.
			if (this.ResumeGame(false))
			{
				return;
			}
			if (this.LoadOrStartGame(false, AppState.Session.ChosenName))
			{
				return;
			}
		}

		if (AppState.Strings != null)
		{
			this.Text = AppState.Strings.GetString(1, 1);
		}

		// The newest numbered save is opened only when it differs from the one recorded in the
		// session, so reloading with no new file opens nothing.
		int latest = this.FindLatestSlot();
		if (AppState.Session != null && AppState.Session.LatestSlot != latest)
		{
			AppState.Session.LatestSlot = latest;
			this.LoadLatestSave();
		}
	}

	//メニューストリップを作る
	public void BuildMenu(MenuStrip menu, int index)
	{
		// Builds four top-level menus, and every caption comes from string table group 1. The item
		// for entry 24 falls back to a fixed text. The order of the Add calls is the order of
		// items in each drop-down.
		ToolStripMenuItem parent;
		ToolStripMenuItem item;

		parent = new ToolStripMenuItem();
		parent.Text = AppState.Strings.GetString(1, 3);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 4);
		item.Click += new EventHandler(this.OnNewEntryClick);
		parent.DropDownItems.Add(item);//サブメニューに追加

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 5);
		item.Click += new EventHandler(this.OnAddClick);
		parent.DropDownItems.Add(item);//サブメニューに追加

		menu.Items.Add(parent);//メニューに追加

		parent = new ToolStripMenuItem();
		parent.Text = AppState.Strings.GetString(1, 6);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 7);
		item.Click += new EventHandler(this.OnOpenFirstClick);
		parent.DropDownItems.Add(item);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 8);
		item.Click += new EventHandler(this.OnOpenSecondClick);
		parent.DropDownItems.Add(item);

		menu.Items.Add(parent);//メニューに追加

		parent = new ToolStripMenuItem();
		parent.Text = AppState.Strings.GetString(1, 20);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 21);
		item.Click += new EventHandler(this.OnSelectDefaultClick);
		parent.DropDownItems.Add(item);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 22);
		item.Click += new EventHandler(this.OnSelectAltClick);
		parent.DropDownItems.Add(item);

		menu.Items.Add(parent);

		parent = new ToolStripMenuItem();
		parent.Text = AppState.Strings.GetString(1, 9);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 10);
		item.Click += new EventHandler(this.OnOpenUrlClick);
		parent.DropDownItems.Add(item);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 17);
		item.Click += new EventHandler(this.OnSettingsClick);
		parent.DropDownItems.Add(item);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 11);
		item.Click += new EventHandler(this.OnOpenStandardClick);
		parent.DropDownItems.Add(item);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 23);
		item.Click += new EventHandler(this.OnOpenExtraClick);
		parent.DropDownItems.Add(item);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 12);
		item.Click += new EventHandler(this.OnRunClick);
		parent.DropDownItems.Add(item);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 16);
		item.Click += new EventHandler(this.OnConfigureClick);
		parent.DropDownItems.Add(item);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetStringOrDefault(1, 24, StringDecoder.tg(1912870004));
		item.Click += new EventHandler(this.OnEditRecordsClick);
		parent.DropDownItems.Add(item);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 14);
		item.Click += new EventHandler(this.OnLaunchClick);
		parent.DropDownItems.Add(item);

		item = new ToolStripMenuItem();
		item.Text = AppState.Strings.GetString(1, 13);
		item.Click += new EventHandler(this.OnToggleFlagClick);
		parent.DropDownItems.Add(item);

		menu.Items.Add(parent);//メニューに追加
	}

	public void OnNewEntryClick(object sender, EventArgs e)
	{
		// A serial key is required; without one the user sees a message and the entry dialog does
		// not open.
		if (AppState.Session.SerialKey == string.Empty)
		{
			MessageBox.Show(AppState.Strings.GetString(3, 6));
			return;
		}

		EntryForm form = new EntryForm();
		form.ShowDialog();
	}

	public void OnAddClick(object sender, EventArgs e)
	{
		// Playback flags on Board are cleared first, so cancelling the selection leaves playback
		// off.
		this.ClearPlaybackFlags();

		// With no entry name, the entry dialog is offered once. The name is checked again
		// afterwards because the user may close the dialog without creating one.
		if (AppState.Session.EntryName == string.Empty)
		{
			this.OnNewEntryClick(null, null);
			if (AppState.Session.EntryName == string.Empty)
			{
				MessageBox.Show(AppState.Strings.GetString(5, 8));
				return;
			}
		}

		SelectionForm form = new SelectionForm();
		form.ShowDialog();
		if (form.DialogResult == DialogResult.OK)
		{
			// Only an OK result starts playback with the dialog's selected values.
			this.BeginPlayback(form.AwaitingSelection, form.SelectedCode, form.SelectedLevel, form.SelectedSlot);
		}
	}

	public void OnOpenFirstClick(object sender, EventArgs e)
	{
		this.OpenUrl(this.Board.BuildPagePath(1));
	}

	public void OnOpenSecondClick(object sender, EventArgs e)
	{
		this.OpenUrl(this.Board.BuildPagePath(2));
	}

	public void OnSelectDefaultClick(object sender, EventArgs e)
	{
		this.OpenUrl(this.Board.AppendCommonQuery(PresetIds.DefaultValue));
	}

	public void OnSelectAltClick(object sender, EventArgs e)
	{
		this.OpenUrl(this.Board.AppendCommonQuery(PresetIds.AlternateValue));
	}

	public void OnOpenUrlClick(object sender, EventArgs e)
	{
		this.OpenUrl(AppState.SelectedDataPath + StringDecoder.tg(1912869762));
	}

	public void OnSettingsClick(object sender, EventArgs e)
	{
		MessageForm form = new MessageForm();
		form.ShowDialog();
	}

	public void OnOpenStandardClick(object sender, EventArgs e)
	{
		this.OpenUrl(MessageStrings.ValueFour);
	}

	public void OnOpenExtraClick(object sender, EventArgs e)
	{
		this.OpenUrl(MessageStrings.ValueFive);
	}

	public bool SubmitEntry(int value1, int value2, int value3, int value4, int value5, int value6, int value7, int value8, int value9, string text1, string text2, string text3, string text4, string text5)
	{
		// Stays empty unless the confirm dialog returns OK; the registration is submitted in
		// either case, with an empty choice when cancelled.
		string choice = string.Empty;

		if (AppState.Session.EntryName == string.Empty)
		{
			this.OnNewEntryClick(null, null);
			if (AppState.Session.EntryName == string.Empty)
			{
				MessageBox.Show(AppState.Strings.GetString(5, 8));
				return false;
			}
		}

		this.Board.LoadConfig();

		ConfirmDialog dialog = new ConfirmDialog();
		dialog.ShowDialog();
		if (dialog.DialogResult == DialogResult.OK)
		{
			choice = dialog.Result;
		}

		return this.Board.SubmitRegistration(value1, value2, value3, value4, value5, value6, value7, value8, value9, text1, text2, text3, text4, text5, choice);
	}

	public void OnRunClick(object sender, EventArgs e)
	{
		this.Play();
	}

	public void OnToggleFlagClick(object sender, EventArgs e)
	{
		if (AppState.Session.Grayscale)
		{
			AppState.Session.Grayscale = false;
		} else {
			AppState.Session.Grayscale = true;
		}
		MessageBox.Show(AppState.Strings.GetString(7, 1));
	}

	public void OnEditRecordsClick(object sender, EventArgs e)
	{
		StartupGate gate = new StartupGate();
		gate.LoadSlot(AppState.SlotPrimary);
		gate.LoadSlot(AppState.SlotSecondary);
		gate.SyncSlots();
	}

	public void OnConfigureClick(object sender, EventArgs e)
	{
		SelectionDialog form = new SelectionDialog();
		form.Items = AppState.GetSaveNames();
		form.ShowDialog();
		if (form.DialogResult == DialogResult.OK)
		{
			// The chosen save name is stored in the session; LoadOrStartGame launches under it on
			// its automatic path.
			AppState.Session.ChosenName = form.SelectedValue;
			MessageBox.Show(AppState.Strings.GetString(1, 18));
		}
	}

	public void OnLaunchClick(object sender, EventArgs e)
	{
		this.LoadOrStartGame(true, string.Empty);
	}

	public bool LaunchSession(string fileName)
	{
		return this.LaunchProcess(fileName, AppState.AppDirectory, AppState.AppDirectory + StringDecoder.tg(1912883187) + Constants.DefaultName + StringDecoder.tg(1912882803), ConfigStrings.LabelPrimary);
	}

	public bool PrepareAndLaunch(string fileName, string name)
	{
		// Each name gets its own folder under DataRoot; CreateDirectory does nothing if the folder
		// exists. The label is the tertiary label followed by the name.
		string folder = AppState.DataRoot + StringDecoder.tg(1912883187) + name;
		Directory.CreateDirectory(folder);
		return this.LaunchProcess(fileName, folder, AppState.AppDirectory + StringDecoder.tg(1912883187) + Constants.DefaultName + StringDecoder.tg(1912882803), ConfigStrings.LabelTertiary + name);
	}

	public bool LaunchProcess(string fileName, string folder, string settingsPath, string label)
	{
		string target = folder;
		try
		{
			ProcessStartInfo info = new ProcessStartInfo();
			info.FileName = fileName;
			info.Arguments = StringDecoder.tg(1912882566) + target + StringDecoder.tg(1912882585) + settingsPath + StringDecoder.tg(1912882603) + label;
			if (this.ExtraArguments != string.Empty)
			{
				info.Arguments = info.Arguments + StringDecoder.tg(1912882621) + this.ExtraArguments;
			}

			OperatingSystem os = Environment.OSVersion;
			if (os.Platform == PlatformID.Win32NT && os.Version.Major > 5)
			{
				info.Verb = StringDecoder.tg(1912882635);
			}

			Process.Start(info);
		}
		catch (Exception ex)
		{
			// A start failure is shown as a message and returns false, leaving this process
			// running.
			MessageBox.Show(ex.Message);
			return false;
		}

		// After a successful start the whole process exits with code 0, so no caller continues
		// past this call on success.
		Environment.Exit(0);
		return true;
	}

	public void ShowDetailsDialog(string primary, string secondary)
	{
		new MessageForm() { PrimaryText = primary, SecondaryText = secondary }.ShowDialog();
	}

	public void BeginPlayback(bool refresh, int recordId, int level, int channel)
	{
		// Configuration is loaded first. Then the refresh flag, record id and channel are set and
		// Board is enabled, all before the timer starts.
		this.Board.LoadConfig();
		this.Board.needsRefresh = refresh;
		this.Board.recordId = recordId;
		this.Board.channel = channel;
		this.Board.isEnabled = true;

		this.timer.Start();

		this.OnStepped();
	}

	public void OnStepped()
	{
	}

	public void StopPlayback()
	{
		this.Board.isEnabled = false;
		this.timer.Stop();
	}

	private void OnTimerTick(object sender, EventArgs e)
	{
		int first = 0;
		int second = 0;
		int[] data = new int[0];

		this.PrepareStep();

		// When loading fails the tick just ends; the timer keeps running, so the next tick tries
		// again 500 ms later.
		if (!this.Board.LoadRecords())
		{
			return;
		}

		while (true)
		{
			// Drains every record available in this tick, handing each one to OnStepReady until
			// ReadRecord returns false.
			if (!this.Board.ReadRecord(ref first, ref second, ref data))
			{
				break;
			}
			this.OnStepReady(first, second, data);
		}
	}

	public void OnStepReady(int first, int second, int[] data)
	{
	}

	public void PrepareStep()
	{
	}

	public void ReportStep(int first, int second, int[] data)
	{
		// At error state 1, each call is logged as first, second and every data value, all joined
		// by the same separator.
		if (AppState.ErrorState == 1)
		{
			int i;
			string text = string.Empty;
			for (i = 0; i < data.Length; i++)
			{
				text = text + StringDecoder.tg(1912892313) + data[i].ToString();
			}
			AppState.Log.WriteEntry(StringDecoder.tg(1912869804) + first.ToString() + StringDecoder.tg(1912892313) + second.ToString() + text);
		}

		//記録
		if (!this.Board.isEnabled)
		{
			return;
		}

		// Data reaches the server only while Board is enabled; StopPlayback and ClearPlaybackFlags
		// turn that off.
		this.Board.SendPositionData(first, second, data);
	}

	public bool RecordChoice(int index, int value)
	{
		// Stores the value at index, then compares the two slots; when they match, both are reset
		// to -1 and true is returned. For example, with slot 0 at 3, RecordChoice(1, 3) makes both
		// slots 3, so both become -1 and the result is true.
		this.Board.values[index] = value;

		if (this.Board.values[0] == this.Board.values[1])
		{
			this.Board.values[0] = -1;
			this.Board.values[1] = -1;
			return true;
		}
		return false;
	}

	public bool OpenUrl(string target)
	{
		try
		{
			Process.Start(target);
		}
		catch (Exception ex)
		{
			// Any error from Process.Start is shown after a fixed prefix, and the method returns
			// false.
			MessageBox.Show(StringDecoder.tg(1912869820) + ex.Message);
			return false;
		}

		return true;
	}

	public bool Play()
	{
		return this.ResumeGame(true);
	}

	public bool ResumeGame(bool showMessage)
	{
		try
		{
			UpdateChecker checker = new UpdateChecker();
			checker.MinimumVersion = this.ExtraArguments;

			string savePath = AppState.UserDataRoot + StringDecoder.tg(1912882740);

			// Connects with the secondary label and the session serial key; if that fails, nothing
			// else is tried and false is returned.
			if (!checker.TryConnect(ConfigStrings.LabelSecondary + StringDecoder.tg(1912897488) + AppState.Session.SerialKey))
			{
				return false;
			}

			checker.TryLoadManifests(ConfigStrings.LabelPrimary, AppState.AppDirectory);

			// When an update is needed and the user answers Yes, the file is downloaded to
			// savePath and launched, which exits this process. Answering No returns false without
			// a message.
			if (checker.NeedsUpdate(0))
			{
				if (MessageBox.Show(AppState.Strings.GetString(1, 2), StringDecoder.tg(1912882798), MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					checker.TryDownloadFile(ConfigStrings.LabelSecondary + StringDecoder.tg(1912882786), savePath);
					this.LaunchSession(savePath);
					this.Close();
					return true;
				}
			}
			else if (showMessage)
			{
				// Only Play passes true here, so this message appears for the menu command but not
				// during form load.
				MessageBox.Show(AppState.Strings.GetString(1, 15));
			}
		} catch (Exception) {
			return false;
		}

		return false;
	}

	public bool IsRecentlyTriggered()
	{
		// Returns true when called within 500 ms of the last allowed call, and only an allowed
		// call stores the tick. For example, with LastCheckTick at 10000, a call at 10300 returns
		// true, while a call at 10600 returns false and stores 10600.
		if (this.LastCheckTick > 0 && this.LastCheckTick + 500 > Environment.TickCount)
		{
			return true;
		}
		this.LastCheckTick = Environment.TickCount;
		return false;
	}

	public bool LoadOrStartGame(bool choose, string version)
	{
		try
		{
			UpdateChecker checker = new UpdateChecker();
			// On the automatic path, the minimum version comes from ExtraArguments; when choosing,
			// ExtraArguments is cleared so the launch carries no extra arguments.
			if (!choose)
			{
				checker.MinimumVersion = this.ExtraArguments;
			}

			if (choose)
			{
				this.ExtraArguments = string.Empty;
			}

			string savePath = AppState.UserDataRoot + StringDecoder.tg(1912882740);
			checker.TryLoadManifests(ConfigStrings.LabelTertiary, AppState.DataRoot);
			// Automatic path: returns false unless an update is needed and the given version can
			// be selected. It then downloads, saves a local entry for that version and launches
			// under the session's chosen name.
			if (!choose)
			{
				if (!checker.NeedsUpdate(1))
				{
					return false;
				}
				if (!checker.SelectVersion(version) && !choose)
				{
					return false;
				}
				checker.TryDownloadFile(ConfigStrings.LabelSecondary + StringDecoder.tg(1912882786), savePath);
				checker.TrySaveLocalEntry(AppState.DataRoot, version);
				this.PrepareAndLaunch(savePath, AppState.Session.ChosenName);
				this.Close();
				return true;
			}

			// Choosing path: names for the version are offered in a dialog, and the picked one
			// names the launch folder; cancelling returns false.
			checker.LoadNames(version);
			SelectionDialog form = new SelectionDialog();
			form.Items = checker.AvailableNames;
			form.ShowDialog();
			if (form.DialogResult == DialogResult.OK)
			{
				checker.TryDownloadFile(ConfigStrings.LabelSecondary + StringDecoder.tg(1912882786), savePath);
				this.PrepareAndLaunch(savePath, form.SelectedValue);
				this.Close();
				return true;
			}
		} catch (Exception) {
			return false;
		}

		return false;
	}

	public void ClearPlaybackFlags()
	{
		this.Board.isEnabled = false;
		this.Board.needsRefresh = false;
	}

	public int FindLatestSlot()
	{
		string fileName;
		int latest = 0;
		int number = 0;
		try
		{
			// Returns 0 when the folder is missing or holds no matching files.
			if (!Directory.Exists(AppState.SelectedDataFile))
			{
				return 0;
			}
			string[] files = Directory.GetFiles(AppState.SelectedDataFile, StringDecoder.tg(1912869811));
			if (files.Length == 0)
			{
				return 0;
			}

			foreach (string text in files)
			{
				fileName = text;
				fileName = Path.GetFileName(fileName);
				// The number is the file name up to its first dot, so "12.x" gives 12. A name with
				// no dot makes Substring throw, which ends the scan and returns the largest number
				// found so far.
				fileName = fileName.Substring(0, fileName.IndexOf('.'));
				number = Converter.ParseIntSafe(fileName);
				if (latest < number)
				{
					latest = number;
				}
			}
		} catch {}
		return latest;
	}

	public void LoadLatestSave()
	{
		// The path is the data folder, the session's latest slot number and a fixed suffix;
		// nothing opens if that file is absent.
		string path = AppState.SelectedDataFile + StringDecoder.tg(1912883187) 
			+ AppState.Session.LatestSlot.ToString() + StringDecoder.tg(1912869828);
		if (File.Exists(path))
		{
			this.OpenUrl(path);
		}
	}

	public void ConfirmAndSend(string[] values)
	{
		// The second button is the default, so pressing Enter declines and nothing is uploaded.
		if (MessageBox.Show(AppState.Strings.GetString(13, 2), "出力", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
		{
			return;
		}

		AppState.Log.UploadFiles(values);
		MessageBox.Show(AppState.Strings.GetString(13, 3));
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates the 500 ms timer, which only BeginPlayback starts, and hooks Load to OnFormLoad.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new Container();
		this.timer = new System.Windows.Forms.Timer(this.components);
		this.SuspendLayout();

		// 
		// timer
		// 
		this.timer.Interval = 500;
		this.timer.Tick += new EventHandler(this.OnTimerTick);

		// 
		// MainForm2
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(520, 394);
		this.Name = StringDecoder.tg(1912869848);
		this.Text = StringDecoder.tg(1912869848);

		this.Load += new EventHandler(this.OnFormLoad);

		this.ResumeLayout(false);
	}
}
