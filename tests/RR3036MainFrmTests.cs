/*
 * Exercises the reader demo form end to end by clicking its buttons, setting its text boxes and
 * reading back the message boxes it raises. Each test first describes the tags in the reader's
 * field as lines in a temp file named by the RR3036_FIELD variable. It then connects and drives
 * one tab. Do catches each modal message box from a timer that runs while the click is blocked
 * inside it. The field variable, the Bluetooth flag and the reader connection are process-wide, so
 * tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RR3036.WinCE;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RR3036.Tests
{
	//Drives the form as Program creates it, with the stand-in reader of stubs/.
	public class RR3036MainFrmTests : IDisposable
	{
		const string TI = "11223344556607E0";		//Texas Instruments, 64 blocks of 4 bytes
		const string Fujitsu = "A1B2C3D4E5F608E0";	//Fujitsu, 250 blocks of 8 bytes
		RR3036MainFrm form;

		public RR3036MainFrmTests()
		{
			// xUnit builds a new instance per test, so this resets the field a previous test left
			// in the process-wide variable before the form exists.
			Field("");
			form = new RR3036MainFrm();
			form.Show();
		}

		/// <summary>
		/// Closing the form here ends each test, including ones that already closed it.
		/// </summary>
		public void Dispose()
		{
			form.Close();
		}

		#region Helpers
		//the tags in the reader's field, read at Connect
		static void Field(string tags)
		{
			// Each tag is one line of the file; an empty string means no tags in the field.
			string path = Path.GetTempFileName();
			File.WriteAllText(path, tags);
			Environment.SetEnvironmentVariable("RR3036_FIELD", path);
		}

		T Find<T>(string name) where T : Control
		{
			// Searches nested containers too; indexing [0] throws if no control has that name.
			return (T)form.Controls.Find(name, true)[0];
		}

		//runs an action, closing each message box it opens; returns what they said
		string Do(Action action)
		{
			// The timer ticks on the UI thread, which keeps running inside the modal box, so it
			// can close boxes that action is waiting on.
			List<string> shown = new List<string>();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms)
					if (box != form)
					{
						// Reads the box's private msgbox_text field by reflection.
						shown.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
						box.Close();
						// Stops after one box per tick, since closing a form changes
						// Application.OpenForms while it is being enumerated.
						break;
					}
			};
			timer.Start();
			action();
			timer.Stop();
			// Messages are joined in order with "|"; no boxes gives "", which tests assert for
			// silent successes.
			return string.Join("|", shown.ToArray());
		}

		string Click(string button)
		{
			return Do(delegate { Find<Button>(button).PerformClick(); });
		}

		void Tab(int index)
		{
			Find<TabControl>("tabControl1").SelectedIndex = index;
			// Pumps messages so the tab's selection handlers run before the next step.
			Application.DoEvents();
		}

		void Wait(int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			// Sleeping alone would freeze the form's timers and scan loop, so events are pumped
			// every 10 ms.
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		void Connect(string tags)
		{
			Field(tags);
			Assert.Equal("ConnectReader success.", Click("btnConnect"));
		}

		//scans the ISO15693 tags in the field into the R/W tab's UID box
		void Scan15693()
		{
			// After the UID, each ISO15693 line gives the block size in bytes and then the block
			// count.
			Connect("ISO15693 " + TI + " 4 64\nISO15693 " + Fujitsu + " 8 250\n");
			Tab(1);
			Click("btn15693StartScan");
			// 1.5 s lets the scan run several rounds; ScanListsEachUID relies on at least two.
			Wait(1500);
			Click("btn15693StopScan");
			Tab(2);
		}

		string ChooseUID(string uid)
		{
			return Do(delegate { Find<ComboBox>("comboBox15693UIDList").SelectedItem = uid; });
		}

		string TextOf(string name)
		{
			return Find<Control>(name).Text;
		}

		void SetText(string name, string text)
		{
			Find<Control>(name).Text = text;
		}
		#endregion

		#region Reader Operation
		[Fact]
		public void StartPowersBluetoothUntilClosing()
		{
			Assert.Equal("RR3036 Demo V1.0", form.Text);
			Assert.Equal(5, Find<TabControl>("tabControl1").TabCount);
			Connect("");
			form.Close();
			// After the form closes, connecting directly through the reader library must fail
			// (nonzero), showing the form turned Bluetooth power off.
			Assert.NotEqual(0, Rdpk.RWDev.ConnectReader());
		}

		[Fact]
		public void ConnectThenDisconnect()
		{
			Connect("");
			Assert.False(Find<Button>("btnConnect").Enabled);
			Assert.True(Find<Button>("btnDisconnect").Enabled);
			Assert.Equal("DisconnectReader success.", Click("btnDisconnect"));
			Assert.True(Find<Button>("btnConnect").Enabled);
			Assert.False(Find<Button>("btnDisconnect").Enabled);
		}

		[Fact]
		public void ConnectRefusedWhileBluetoothOff()
		{
			// The form has already powered Bluetooth on at start; switching it off afterwards
			// leaves the reader unreachable.
			Urovo.Device.BthPowerOff();
			Assert.Equal("ConnectReader failed.", Click("btnConnect"));
			Assert.True(Find<Button>("btnConnect").Enabled);
		}

		[Fact]
		public void ReaderButtonsNeedConnect()
		{
			Assert.Equal("Connect to the reader first", Click("btnOpenRF"));
			Assert.Equal("Connect to the reader first", Click("btnChangeTo14443A"));
		}

		[Fact]
		public void OpenAndCloseRF()
		{
			Connect("ISO14443A 1A2B3C4D\n");
			Assert.Equal("OpenRF: success", Click("btnOpenRF"));
			Assert.Equal("ChangeTo14443A: success", Click("btnChangeTo14443A"));
			Assert.Equal("CloseRF: success", Click("btnCloseRF"));
			Tab(3);
			// After CloseRF, asking for a 14443A tag reports the field inactive rather than
			// finding the tag present.
			Assert.Equal("ISO14443ARequest: RF field is inactive ", Click("btn14443AGetTag"));
		}
		#endregion

		#region ISO15693
		[Fact]
		public void ScanListsEachUID()
		{
			Scan15693();
			ListBox list = Find<ListBox>("listBoxUIDList");
			// Two UIDs per round, so four or more items means more than one scan round appended
			// them.
			Assert.True(list.Items.Count >= 4);
			Assert.Equal(TI, list.Items[0]);
			Assert.Equal(Fujitsu, list.Items[1]);
			int count = list.Items.Count;
			Wait(1000);
			// An unchanged count after a further wait shows Stop really ended the scan.
			Assert.Equal(count, list.Items.Count);
			// The combo box holds each UID once, in scan order, unlike the list box.
			Assert.Equal(new object[] { TI, Fujitsu }, Find<ComboBox>("comboBox15693UIDList").Items.Cast<object>().ToArray());
			Tab(1);
			Click("btnClean15693UID");
			Assert.Equal(0, list.Items.Count);
		}

		[Fact]
		public void TagInformation()
		{
			Scan15693();
			Assert.Equal("", ChooseUID(TI));
			Assert.Equal("TYPE A", TextOf("comboBox15693TagType"));
			// 64 blocks give a highest block number of 63.
			Assert.Equal("63", TextOf("textBox15693MaxBlock"));
			Assert.Equal("4 BYTES", TextOf("comboBox15693BlockSize"));
			Tab(0);
			Assert.Equal("DisconnectReader success.", Click("btnDisconnect"));
			Connect("");
			Tab(2);
			// The combo box keeps UIDs from the earlier scan, but the Fujitsu tag is no longer in
			// the empty field, so asking it fails.
			Assert.Equal("Get tag information failed", ChooseUID(Fujitsu));
		}

		[Fact]
		public void WriteThenReadBlock()
		{
			Scan15693();
			ChooseUID(TI);
			SetText("textBox15693BlockNumber", "2");
			SetText("textBox15693Data", "0A1B2C3D");
			Assert.Equal("WriteSingleBlock: success", Click("btn15693Write"));
			Click("btn15693Read");
			// The two hex digits before the data match the tag's block size from its field line:
			// 04 here and 08 for the 8-byte tag below.
			Assert.Equal("04 0A1B2C3D", TextOf("textBox15693DataReaded"));
			ChooseUID(Fujitsu);
			SetText("textBox15693Data", "0102030405060708");
			Assert.Equal("WriteSingleBlock: success", Click("btn15693Write"));
			Click("btn15693Read");
			Assert.Equal("08 0102030405060708", TextOf("textBox15693DataReaded"));
		}

		[Fact]
		public void BlockRefusals()
		{
			Scan15693();
			ChooseUID(TI);
			SetText("textBox15693BlockNumber", "");
			Assert.Equal("Incorrectness block number", Click("btn15693Read"));
			SetText("textBox15693BlockNumber", "2a");
			Assert.Equal("Incorrectness block number", Click("btn15693Read"));
			SetText("textBox15693BlockNumber", "300");
			// 300 is refused as a block number, while 64 below passes that check and fails only at
			// the tag.
			Assert.Equal("Incorrectness block number", Click("btn15693Write"));
			SetText("textBox15693BlockNumber", "2");
			SetText("textBox15693Data", "0A1B2C3G");
			Assert.Equal("Data to write error", Click("btn15693Write"));
			SetText("textBox15693BlockNumber", "64");
			SetText("textBox15693Data", "0A1B2C");
			// A 3-byte value for a 4-byte block is refused before the block range is checked.
			Assert.Equal("Data to write error", Click("btn15693Write"));
			SetText("textBox15693Data", "0A1B2C3D");
			// With valid data, block 64 of a 64-block tag (0–63) fails at the tag.
			Assert.Equal("WriteSingleBlock: Operation data range error", Click("btn15693Write"));
		}
		#endregion

		#region ISO14443A
		[Fact]
		public void MifareOneWriteThenRead()
		{
			Connect("ISO14443A 1A2B3C4D\n");
			Tab(3);
			Assert.Equal("", Click("btn14443AGetTag"));
			Assert.Equal("1A2B3C4D", TextOf("textBox14443AUID"));
			SetText("textBox14443ASector", "1");
			SetText("textBox14443ABlockNum", "1");
			SetText("textBox14443AWriteData", "00112233445566778899AABBCCDDEEFF");
			Assert.Equal("ISO14443AWrite: success ", Click("btn14443AWrite"));
			Assert.Equal("", Click("btn14443ARead"));
			Assert.Equal("00112233445566778899AABBCCDDEEFF", TextOf("textBox14443ADataReaded"));
			// Sector 33 with block 14 is asserted to write and read like sector 1, block 1.
			SetText("textBox14443ASector", "33");
			SetText("textBox14443ABlockNum", "14");
			SetText("textBox14443AWriteData", "FFEEDDCCBBAA99887766554433221100");
			Assert.Equal("ISO14443AWrite: success ", Click("btn14443AWrite"));
			Click("btn14443ARead");
			Assert.Equal("FFEEDDCCBBAA99887766554433221100", TextOf("textBox14443ADataReaded"));
			//a new key B in the trailer of sector 33 opens it for Read as for Write
			SetText("textBox14443ABlockNum", "15");
			SetText("textBox14443AWriteData", "FFFFFFFFFFFFFF078069112233445566");
			Assert.Equal("ISO14443AWrite: success ", Click("btn14443AWrite"));
			Find<RadioButton>("rdbtn14443AUseKeyB").Checked = true;
			// Key B set in the trailer above; Key A reads with the key left in the box, which
			// MifareOneRefusals shows as FFFFFFFFFFFF.
			SetText("textBox14443AKey", "112233445566");
			SetText("textBox14443ABlockNum", "14");
			Assert.Equal("", Click("btn14443ARead"));
			Assert.Equal("FFEEDDCCBBAA99887766554433221100", TextOf("textBox14443ADataReaded"));
		}

		[Fact]
		public void MifareOneRefusals()
		{
			Connect("ISO14443B 11223344 AABBCCDD 008171\n");
			Tab(3);
			// A field holding only a 14443B tag yields the "No ISO14443A tag" reply.
			Assert.Equal("ISO14443ARequest: \r\nNo ISO14443A tag", Click("btn14443AGetTag"));
			Tab(0);
			Click("btnDisconnect");
			Connect("ISO14443A 1A2B3C4D\n");
			Tab(3);
			Click("btn14443AGetTag");
			SetText("textBox14443ASector", "1");
			SetText("textBox14443ABlockNum", "1");
			SetText("textBox14443AKey", "000000000000");
			// A well-formed but wrong key reaches the tag and fails authentication, unlike the
			// malformed key next.
			Assert.Equal("Authentication failed", Click("btn14443ARead"));
			SetText("textBox14443AKey", "FFFFFFFFFFFG");
			Assert.Equal("Incorrectness Key", Click("btn14443ARead"));
			SetText("textBox14443AKey", "FFFFFFFFFFFF");
			SetText("textBox14443AWriteData", "00112233445566778899AABBCCDDEE");
			Assert.Equal("Incorrectness data to write", Click("btn14443AWrite"));
			SetText("textBox14443AWriteData", "00112233445566778899AABBCCDDEEGG");
			Assert.Equal("Incorrectness data to write", Click("btn14443AWrite"));
			SetText("textBox14443ABlockNum", "b");
			// The data box still holds the malformed value, so the block number is checked before
			// the data to write.
			Assert.Equal("Incorrectness block number", Click("btn14443AWrite"));
			SetText("textBox14443ASector", "s");
			Assert.Equal("Incorrectness sector", Click("btn14443ARead"));
		}

		[Fact]
		public void UltralightWriteThenRead()
		{
			Connect("ISO14443A 04A1B2C3D4E5F6\n");
			Tab(3);
			Click("btn14443AGetTag");
			// A 7-byte UID is read from the same box as the 4-byte one.
			Assert.Equal("04A1B2C3D4E5F6", TextOf("textBox14443AUID"));
			Find<TextBox>("textBox14443AWriteData").Focus();
			Wait(200);
			SetText("textBox14443ABlockNum", "4");
			SetText("textBox14443AWriteData", "CAFE0102");
			Assert.Equal("ISO14443AWrite: success ", Click("btn14443AWrite"));
			Click("btn14443ARead");
			// Only a prefix is checked, so the read text may hold more than the 4 bytes written.
			Assert.StartsWith("CAFE0102", TextOf("textBox14443ADataReaded"));
		}
		#endregion

		#region ISO14443B
		[Fact]
		public void ListPUPI()
		{
			Connect("ISO14443B 11223344 AABBCCDD 008171\n");
			Tab(4);
			Click("btn14443BStartGetTag");
			Wait(1000);
			Click("btn14443BStopGetTag");
			ListBox list = Find<ListBox>("listBox14443BUIDList");
			Assert.NotEqual(0, list.Items.Count);
			// For 14443B lines, the first value after the type is the one listed.
			Assert.Equal("11223344", list.Items[0]);
			Click("btnClean14443BUID");
			Assert.Equal(0, list.Items.Count);
		}
		#endregion
	}
}
