/*
 * Drives a contactless tag reader from a tabbed Windows Forms screen. Each button or timer handler
 * checks for a connection, calls one RWDev method with readerAddr, and then shows the result
 * through ShowResultDialog or puts it in a text box. The Connect button's Enabled flag doubles as
 * the connection state: it is cleared on a successful connect and set again on disconnect, and
 * every reader operation refuses to run while it is set. Changing tabs stops both scan loops and,
 * when connected, switches the reader to the new tab's protocol; timer1 then polls either ISO
 * 15693 inventory or ISO 14443B requests, depending on the selected tab. Picking a 15693 UID
 * fetches tag info that sets selectUID and ISO15693TagBlockSize for later block reads and writes,
 * while 14443A Get Tag fills the UID box whose length decides whether reads and writes
 * authenticate first.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Rdpk; //RR3036相关类都在此命名空间里

namespace RR3036.WinCE
{
	public class RR3036MainFrm : System.Windows.Forms.Form
	{
		#region 错误定义
		//公共
		const byte OK = 0x00;
		const byte lengthError = 0x01; // CMD命令下,Len字节非法
		const byte operationNotSupport = 0x02; // CMD命令下,无OPCode操作码
		const byte dataRangError = 0x03; // CMD命令下,操作的数据范围超出限制
		const byte cmdNotOperation = 0x04; // CMD命令下,指令无法执行
		const byte RfClosed = 0x05; // CMD命令下,射频通断处于关闭状态
		const byte EEPROM = 0x06; // CMD命令下,EEPROM操作错误
		const byte timeOut = 0x0A; //卡数超时
		const byte moreUID = 0x0B; //UID未完全读出
		const byte ISOError = 0x0C; //ISO错误
		const byte noElectronicTag = 0x0E; // CMD命令下,RF天线场内无卡
		const byte operationError = 0x0F; // CMD命令下,操作错误
		//15693错误
		const byte cmdNotSupport = 0x01; // CMD命令下,ISO15693不支持该命令
		const byte cmdNotIdentify = 0x02; // CMD命令下,命令不能识别
		const byte unknownError = 0x0F; // CMD命令下,未知错误
		const byte blockError = 0x10; // CMD命令下,该区块不存在或已被locked
		const byte blockLockedAndCntLock = 0x11; // CMD命令下,该区块已被locked,并不能被锁.
		const byte blockLockedAndCntWrite = 0x12; // CMD命令下,该区块已被locked
		const byte blockCntOperate = 0x13; // CMD命令下,不能操作该区块
		const byte blockCntLock = 0x14; // CMD命令下,无法lock该区块
		//UART通信错误码
		const byte communicationErr = 0x30; // 通讯错误,通讯发送或接收不成功
		const byte retCRCErr = 0x31; // 通讯错误,校验和(CRC)不正确
		const byte retDataErr = 0x32; // 通讯错误,接收返回数据有误
		const byte communicationBusy = 0x33; // 当前端口处于忙状态
		const byte executeCmdBusy = 0x34; // 忙 正在处理其他命令
		const byte comPortOpened = 0x35; // 串口已经打开
		const byte comPortClose = 0x36; // 串口已经被关闭
		const byte invalidHandle = 0x37; // 串口无效句柄
		const byte invalidPort = 0x38; // 串口无效
		#endregion


		#region 函数定义
		/// <summary>
		/// Turns the error byte a call reports into text. Any byte not listed, including 0, gives
		/// an empty string, so callers can append the result without checking it. Some pairs share
		/// a message: 0x11/0x12, 0x21/0x35 and 0x30/0x38.
		/// </summary>
		private string RR3036GetErrorCodeDesc(byte errorCode)
		{
			switch (errorCode)
			{
				case cmdNotSupport:
					return "Commands not supported";
				case cmdNotIdentify:
					return "Unknown Command";
				case unknownError:
					return "Unknown error";
				case blockError:
					return "Appointed  block can\'t be used or does not exist";
				case blockLockedAndCntLock:
				case blockLockedAndCntWrite:
					return "Appointed  block is locked";
				case blockCntOperate:
					return "Appointed  block can't be operated normally";
				case blockCntLock:
					return "Appointed  block can't be locked normally";
				case cmdNotOperation:
					return  "CMD can't execute at current";

				case 0x33:  //Utralight tag anticollision failed               
					return "Utralight tag anticollision failed";
				case 0x32:  //MF1 and Utralight tag collision                   
					return "MF1 and Utralight tag collision";
				case 0x31:  //unallow more than one tag in RF field             
					return "Unallow more than one tag in RF field";
				case 0x30:  //anticollision failed                              
					return "Anticollision failed";
				case 0x2E:  //utralight tag write failed                        
					return "Utralight tag write failed";
				case 0x2D:  //value operation failed                            
					return "Value operation failed";
				case 0x2C:  //checkWrite data not match                         
					return "CheckWrite data not match";
				case 0x2B:  //check write failed                                
					return "Check write failed";
				case 0x2A:  //storage key failed                                
					return "Storage key failed";
				case 0x29:  //read/write E2PROM failed                          
					return "Read/Write E2PROM failed";
				case 0x28:  //transfer failed                                   
					return "Transfer failed";
				case 0x27:  //increment/decrement failed                        
					return "Increment/Decrement failed";
				case 0x26:  //read e-wallet failed                              
					return "Read e-Wallet failed";
				case 0x25:  //e-Wallet initialization failed                    
					return "e-Wallet initialization failed";
				case 0x24:  //write failed                                      
					return "Write failed";
				case 0x23: //read failed                                       
					return "Read failed";
				case 0x22: //authentication failed                             
					return "Authentication failed";
				case 0x21:  //a tag selected failed
				case 0x35: //a tag selected failed
					return "Select failed";
				case 0x20:  //is not a Type A tag                               
					return "No ISO14443A tag";
				case 0x34:  //is not a Type B tag                               
					return "No ISO14443B tag";
				case 0x36:  //halt failed                                       
					return "Halt failed";
				case 0x37:  //transparent command failed                        
					return "Transparent command failed";
				case 0x38:  //Anti-collision failed                             
					return "Anticollision failed";

				default:
					return "";
			}

		}

		/// <summary>
		/// Turns a call's return code into text. Codes 0x07–0x09, 0x0D and 0x34–0x36 are listed
		/// but, like any unlisted code, give an empty string; the two-argument ShowResultDialog
		/// relies on that empty string to fall back to showing the hex value.
		/// </summary>
		private string RR3036GetReturnCodeDesc(int retCode)
		{
			switch (retCode)
			{
				case OK:
					return "success";
				case lengthError:
					return "Command operand length error";
				case operationNotSupport:
					return "Command not supported";
				case RfClosed:
					return "RF field is inactive";
				case EEPROM:
					return "E2PROM operation error";
				case timeOut:
					return "InventoryScanTime overflow,no UID collected";
				case moreUID:
					return "Not all tag's UID are collected before the InventoryScanTime overflow";
				case ISOError:
					return "ISO error";
				case noElectronicTag:
					return "No Tags";
				case operationError:
					return "Operation error";
				case communicationErr:
					return "Communication Error";
				case retCRCErr:
					return "CRC checksummat Error";
				case retDataErr:
					return "Return data error";
				case communicationBusy:
					return "Communication busy";
				case cmdNotOperation:
					return "CMD can't execute at current";
				case dataRangError:
					return "Operation data range error";
				case invalidHandle:
					return "Invalid PortHandle";
				case 0x1f:
					return "Work pattern error";
				case 0x07:
				case 0x08:
				case 0x09:
				case 0x0d:
				case executeCmdBusy:
				case comPortOpened:
				case comPortClose:
					break;
				default:
					return "";
			}
		return "";
		}


		private void ShowResultDialog(String cmdStr, int cmdRet, byte errorCode)
		{
			String ss;
			if (fAppClose)	return;	//app is closing
			
			// Return code 0x10 shows only one description, chosen by whether the error byte is
			// zero; any other code shows both joined by a space.
			if (cmdRet == 0x10)
			{
				if (errorCode == 0) ss = cmdStr+": \r\n" + RR3036GetReturnCodeDesc(cmdRet);
				else ss = cmdStr + ": \r\n" + RR3036GetErrorCodeDesc(errorCode);
				MessageBox.Show(ss, "Information");
			}
			else
			{
				// Either part may be empty. For example, return 0x0E with error byte 0 gives "cmd:
				// No Tags " with nothing after the space.
				ss = cmdStr + ": " + RR3036GetReturnCodeDesc(cmdRet) + " " + RR3036GetErrorCodeDesc(errorCode);
				MessageBox.Show(ss,"Information");
			}
		}


		private void ShowResultDialog(String cmdStr, int cmdRet)
		{
			string ss;
			// An empty description means the code has no text, so the raw code is shown instead;
			// for example, 0x35 shows as "return 0x35".
			ss = RR3036GetReturnCodeDesc(cmdRet);
			if (ss != "") 
				MessageBox.Show(cmdStr + ": " + ss, "Information");
			else 
				MessageBox.Show(cmdStr + ": \r\n return 0x" + cmdRet.ToString("X2"), "Information");
		}


		private void btnConnect_Click(object sender, System.EventArgs e)
		{
            // readerAddr goes back to 0xff before each connect, and GetReaderInfo may overwrite it
            // through ref. The other outputs are locals, so only readerAddr is kept for the
            // commands that follow.
            readerAddr = 0xff;
			byte[] firmversion = new byte[2];
			byte singleFlag = 0x00;
			byte[] DSFIDAndUID = new byte[2];
			byte tagNum = 0x00;
			int retCode = communicationErr;


            retCode = RWDev.ConnectReader();
			if (retCode == OK)
			{
                RWDev.GetReaderInfo(ref readerAddr, firmversion, ref singleFlag, DSFIDAndUID, ref tagNum);
				MessageBox.Show("ConnectReader success.", "Communication");
				// From here on, btnConnect.Enabled == false is the form's only record of being
				// connected.
				btnConnect.Enabled = false;
				btnDisconnect.Enabled = true;
			}
			else
			{
				MessageBox.Show("ConnectReader failed.", "Communication");
				btnConnect.Enabled = true;
				btnDisconnect.Enabled = false;
			}
		}

		private void btnOpenRF_Click(object sender, System.EventArgs e)
		{
			// Connect still enabled means there is no connection; the same guard opens every
			// reader handler.
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			// The two-argument dialog is used, so any return code without text is shown in hex.
			ShowResultDialog("OpenRF", RWDev.OpenRF(readerAddr));
		}

		private void btnCloseRF_Click(object sender, System.EventArgs e)
		{
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			ShowResultDialog("CloseRF", RWDev.CloseRF(readerAddr));		
		}

		private void btnDisconnect_Click(object sender, System.EventArgs e)
		{
			// The button states swap only when the disconnect succeeds; on failure the form stays
			// in the connected state.
			if (RWDev.DisconnectReader() == OK)
			{
				MessageBox.Show("DisconnectReader success.", "Communication");
				btnConnect.Enabled = true;
				btnDisconnect.Enabled = false;
			}
			else
			{
				MessageBox.Show("DisconnectReader failed.", "Communication");
				btnConnect.Enabled = false;
				btnDisconnect.Enabled = true;
			}
		}

		private void btnChangeTo15693_Click(object sender, System.EventArgs e)
		{
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			ShowResultDialog("ChangeTo15693", RWDev.ChangeTo15693(readerAddr));
		}

		private void btnChangeTo14443A_Click(object sender, System.EventArgs e)
		{
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			ShowResultDialog("ChangeTo14443A", RWDev.ChangeTo14443A(readerAddr));
		}

		private void btnChangeTo14443B_Click(object sender, System.EventArgs e)
		{
			if (btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			ShowResultDialog("ChangeTo14443B", RWDev.ChangeTo14443B(readerAddr));
		}

		private byte[] HexStringToByteArray(String s)
		{
            // Spaces are removed first, so "0A 1B" becomes "0A1B" and then {0x0A, 0x1B}. Callers
            // check that the trimmed text has exactly twice the byte count of hex characters, so
            // the loop always sees whole pairs.
            s = s.Replace(" ", "");
			byte[] buffer = new byte[s.Length / 2];
			for (int i = 0; i < s.Length; i += 2)
				buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
			return buffer;
		}

		private bool IsHexString(String s)
		{
			// Empty input passes as hex, so callers pair this with a length check.
			foreach (char c in s)
				if (!Uri.IsHexDigit(c))
					return false;
			return true;
		}

		private string ByteArrayToHexString(byte[] data)
		{
			// Each byte becomes two hex digits, padded and uppercased: {0x0A, 0xFF} gives "0AFF".
			// Inventory parsing depends on this fixed two-character width.
			StringBuilder sb = new StringBuilder(data.Length * 3);
			foreach (byte b in data)
				sb.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
			return sb.ToString().ToUpper();
		}
			

		private void btn15693StartScan_Click(object sender, System.EventArgs e)
		{
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			// This only sets the flag and starts timer1; on each tick the selected tab, not this
			// flag, decides what gets polled.
			isStop15693Inventory = false;
			timer1.Enabled = true;
			btn15693StartScan.Enabled = false;
			btn15693StopScan.Enabled = true;
		}

		private void btn15693StopScan_Click(object sender, System.EventArgs e)
		{
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			// Stopping the timer here does not stop it for good; while isStop14443BGetTag is
			// false, the next tick that runs turns it back on.
			isStop15693Inventory = true;
			timer1.Enabled = false;
			btn15693StartScan.Enabled = true;
			btn15693StopScan.Enabled = false;
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			byte inventoryFlag = 0x06;
			byte AFI = 0x00;
			byte tagNum = 0x00;
			string sUID = "";
			string sUID2 = "";
			int i;
			byte[] ATQB = new byte[4];
			byte[] PUPI = new byte[4];
			byte[] ProInf = new byte[3];
			byte inventoryLen = 0x00;
			// The timer stays off while the reader call runs and is turned back on only at the
			// end, so a slow call never overlaps the next tick.
			timer1.Enabled = false;
			// Tab 1 polls ISO 15693 inventory; any other tab, including tabs 0, 2 and 3, runs the
			// 14443B request instead.
			if(tabControl1.SelectedIndex == 1) //15693 ReadTag
			{
				fCmdRet = RWDev.Inventory(readerAddr, inventoryFlag, AFI, DSFIDAndUID, ref tagNum);
				// Any result other than no-tag is parsed using whatever count tagNum holds; with
				// tagNum 0 nothing is added.
				if(fCmdRet != noElectronicTag)
				{
					// Each tag record is 9 bytes, one DSFID byte followed by an 8-byte UID, stored
					// back to back in the shared DSFIDAndUID buffer.
					byte[] TmpUIDBuff = new byte[tagNum * 9];
					Array.Copy(DSFIDAndUID, TmpUIDBuff, tagNum * 9);
					sUID = ByteArrayToHexString(TmpUIDBuff);
					for (i = 0; i < tagNum; i++)
					{
						// Each record is 18 hex characters. Skipping 2 drops the DSFID and the
						// next 16 are the UID, so with tagNum 2 the UIDs sit at characters 2–17
						// and 20–35.
						sUID2 = sUID.Substring(i*18+2, 16);
						listBoxUIDList.Items.Add(sUID2);
						// The list box logs every hit, repeats included, while the combo box keeps
						// each UID once for the read/write tab.
						if (comboBox15693UIDList.Items.IndexOf(sUID2) == -1)
							comboBox15693UIDList.Items.Add(sUID2);
					}	
				}
			}
			else //14443B ReadTag
			{
				fCmdRet = RWDev.ISO14443BRequestNoAFI(readerAddr, 0x01, ATQB, PUPI,  ProInf, ref inventoryLen);
				if(fCmdRet == OK)
				{
					// Only the PUPI is shown; the ATQB and protocol info that come back are
					// dropped.
					listBox14443BUIDList.Items.Add(ByteArrayToHexString(PUPI));
				}			
			}
			// Polling continues while either scan flag is false and stops only once both are set.
			if(!(isStop15693Inventory && isStop14443BGetTag))
				timer1.Enabled = true;
		}


		private void btnClean15693UID_Click(object sender, System.EventArgs e)
		{
			listBoxUIDList.Items.Clear();
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Stopping the timer and setting both flags ends any scan, so a tab change never
			// leaves a poll running for the wrong protocol.
			timer1.Enabled = false;
			isStop15693Inventory = true;
			isStop14443BGetTag = true;
			// Tabs 1 and 2 use ISO 15693, tab 3 uses 14443A and tab 4 uses 14443B. The reader is
			// switched only when connected, since readerAddr is used only after a connect.
			if (tabControl1.SelectedIndex == 1 || tabControl1.SelectedIndex == 2)//ISO15693
			{
				if(!btnConnect.Enabled)
					RWDev.ChangeTo15693(readerAddr);
			} 
			else if (tabControl1.SelectedIndex == 3)//ISO14443A
			{
				if(!btnConnect.Enabled)
					RWDev.ChangeTo14443A(readerAddr);
			}
			else if (tabControl1.SelectedIndex == 4)//ISO14443B
			{
				if(!btnConnect.Enabled)
					RWDev.ChangeTo14443B(readerAddr);			
			}
			
		}

		//根据芯片制造商代码得到TagType等的信息
		private void GetTagInfoStr(byte FirmCode, byte OtherCode, ref String FirmName, ref byte BlockSize, 
			ref byte BlockNum, ref String TagType) 
		{
			// FirmCode is the manufacturer byte of the 15693 UID. It sets block size in bytes,
			// block count and a type letter; the type letter decides the A/B flag bit used in
			// writes.
			switch (FirmCode)
			{
				case 0x02: //STMicroelectronics
					BlockSize = 4;
					BlockNum = 16;
					TagType = "B";
					FirmName = "STMicroelectronics";
					break;
				case 0x04: //Philips Semiconductors
					BlockSize = 4;
					BlockNum = 28;
					TagType = "B";
					FirmName = "Philips Semiconductors";
					break;
				case 0x05: //Infineon
					BlockSize = 4;
					BlockNum = 58;
					// For this code the next UID byte picks the block count: 0xE0 gives 250
					// blocks, and 0x60 or any other value gives 58.
					if( OtherCode == 0xe0)
						BlockNum = 250;
					else if (OtherCode == 0x60)
						BlockNum = 58;
					TagType = "B";
					FirmName = "Infineon";
					break;
				case 0x07: //Texas Instruments
					BlockSize = 4;
					BlockNum = 64;
					TagType = "A";
					FirmName = "Texas Instruments";
					break;
				case 0x08: //Fujitsu
					BlockSize = 8;
					BlockNum = 250;
					TagType = "A/B";
					FirmName = "Fujitsu";
					break;
				case 0x16: //EM Microelectronic
					BlockSize = 4;
					BlockNum = 14;
					TagType = "A";
					FirmName = "EM Microelectronic";
					break;
				// An unknown code clears only FirmName; BlockSize, BlockNum and TagType keep the
				// values the caller passed in.
				default:
					FirmName = "";
					break;
			}
		}

		private void comboBox15693UIDList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			byte AFI = 0x00;
			byte DSFID = 0x00;
			byte tagNum = 0x00;
			byte blockLen = 0x00;
			byte[] UIDinfo = new byte[8]; 
			byte[] firmVersion = new byte[2];
			byte otherInfoLen = 0x00;

			byte blockNum = 0;
			String taginfotype = "";
			String sTmp = "";
			// selectUID is replaced before the lookup, so later reads and writes aim at this UID
			// even if GetTagInfo fails.
			selectUID=HexStringToByteArray(comboBox15693UIDList.SelectedItem.ToString());
			fCmdRet = RWDev.GetTagInfo(readerAddr, 
				AFI, selectUID, ref DSFID, UIDinfo, 
				ref tagNum, ref blockLen, firmVersion, ref otherInfoLen);
			textBox15693MaxBlock.Text = "";
			if(fCmdRet == OK)
			{
				// Bytes 6 and 7 of the returned UID are passed as manufacturer and extra code. The
				// block size goes straight into ISO15693TagBlockSize, which the read, write and
				// data-box focus handlers all depend on.
				GetTagInfoStr(UIDinfo[6], UIDinfo[7], ref sTmp, ref ISO15693TagBlockSize, 
					ref blockNum, ref taginfotype);
				// Any type string containing "A", which includes "A/B", selects TYPE A.
				if (taginfotype.IndexOf("A") >= 0)
					comboBox15693TagType.SelectedIndex = 0;				
				else 
					comboBox15693TagType.SelectedIndex = 1;
				// Blocks count from zero, so 28 blocks shows a maximum of 27. An unknown
				// manufacturer leaves blockNum at 0, so the box shows -1, and the block-size combo
				// is set to ISO15693TagBlockSize / 4 - 1: 4 bytes gives index 0 and 8 bytes gives
				// index 1.
				textBox15693MaxBlock.Text = (blockNum-1).ToString();
				//选择块大小
				comboBox15693BlockSize.SelectedIndex = ISO15693TagBlockSize / 4 -1;
			}
			else
			{
				MessageBox.Show("Get tag information failed", "Warning");
			}
		}

		private void btn15693Read_Click(object sender, System.EventArgs e)
		{
			byte infoFlag = 0x00;
			byte BlockSize = 0;
			byte blockNum = 0;
			byte[] blockData;
			textBox15693DataReaded.Text = "";
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			//tag不能为空，且应有tag数
			if (comboBox15693UIDList.Items.Count == 0 || comboBox15693UIDList.SelectedItem == null || comboBox15693UIDList.SelectedItem.ToString() == "")
			{
				MessageBox.Show("Incorrectness UID", "Warning");
				return;
			} 

			// The block number is decimal and must fit a byte (0–255); the tag's maximum block is
			// not checked here.
			if (!byte.TryParse(textBox15693BlockNumber.Text.Trim(), out blockNum))
			{
				MessageBox.Show("Incorrectness block number", "Warning");
				return;
			}
			// The 0x04 flag bit goes with 8-byte blocks; the write handler sets that bit the same
			// way.
			if(ISO15693TagBlockSize == 8) 
				infoFlag = 0x04;
			// The buffer is sized from the tag info lookup; it is zero-length if no successful
			// lookup has set a block size yet.
			blockData = new byte[ISO15693TagBlockSize];
			fCmdRet = RWDev.ReadSingleBlock(readerAddr,
				infoFlag, selectUID, blockNum, ref BlockSize, blockData);
			if(fCmdRet == OK)
			{
				// Output is the returned size byte in hex, a space, then the block's hex, for
				// example "00 11223344". A failed read leaves the box empty, with no message.
				textBox15693DataReaded.Text = BlockSize.ToString("X2") + " " + ByteArrayToHexString(blockData);
			}

		}

		private void btn15693Write_Click(object sender, System.EventArgs e)
		{
			byte infoFlag = 0x00;
			byte blockNum = 0;
			byte[] blockData;
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			//tag不能为空，且应有tag数
			if (comboBox15693UIDList.Items.Count == 0 || comboBox15693UIDList.SelectedItem == null || comboBox15693UIDList.SelectedItem.ToString() == "")
			{
				MessageBox.Show("Incorrectness UID", "Warning");
				return;
			}


			if (!byte.TryParse(textBox15693BlockNumber.Text.Trim(), out blockNum))
			{
				MessageBox.Show("Incorrectness block number", "Warning");
				return;
			}
			blockData = new byte[ISO15693TagBlockSize];
			// The data must be exactly twice the block size in hex characters: 8 for 4-byte blocks
			// and 16 for 8-byte blocks.
			if(textBox15693Data.Text.Trim().Length == ISO15693TagBlockSize*2 && IsHexString(textBox15693Data.Text.Trim()))
			{
				blockData =	HexStringToByteArray(textBox15693Data.Text.Trim());
			} 
			else 
			{
				MessageBox.Show("Data to write error", "Warning");
				return;
			}
			// The flag combines two bits: 0x04 for 8-byte blocks and 0x08 for TYPE B. That gives
			// 0x00 for 4-byte A, 0x08 for 4-byte B, 0x04 for 8-byte A and 0x0C for 8-byte B.
			if(ISO15693TagBlockSize == 4) 
			{
				if (comboBox15693TagType.SelectedIndex == 0)//type A
					infoFlag = 0x00;
				else infoFlag = 0x08;
			}
			else 
			{
				if (comboBox15693TagType.SelectedIndex == 0)//type A
					infoFlag = 0x04;
				else
					infoFlag = 0x0C;
			}
			fCmdRet = RWDev.WriteSingleBlock(readerAddr,
				infoFlag, selectUID, blockNum, blockData);
			ShowResultDialog("WriteSingleBlock", fCmdRet);
			
		}

		private void btn14443AGetTag_Click(object sender, System.EventArgs e)
		{
			byte[] TagType = new byte[2];
			byte UID_LEN = 0;
			byte tagSelect = 0;
			byte inventoryFlag = 0x01;
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			//请卡,检查是否有卡存在
			fCmdRet = RWDev.ISO14443ARequest(readerAddr, inventoryFlag, TagType, ref UID_LEN);
			// A failed request reports the UID_LEN output in the error-byte slot of the dialog.
			if(fCmdRet != OK)
			{
				ShowResultDialog("ISO14443ARequest", fCmdRet, UID_LEN);
				return;
			}
			textBox14443AUID.Text = "";
            // TagType bytes 44 00 select the 7-byte UID path into ultraLightUID, which shows as 14
            // hex characters; every other type uses the 4-byte path into mifareUID, which shows as
            // 8 characters. That length is what the read and write handlers test later.
            if (ByteArrayToHexString(TagType) == "4400")//Ultralight
            {
                fCmdRet = RWDev.ISO14443AULAnticoll(readerAddr, ultraLightUID, ref UID_LEN);
                textBox14443AUID.Text = "";
                if (fCmdRet == OK)
                    textBox14443AUID.Text = ByteArrayToHexString(ultraLightUID);
                else
                {
                    ShowResultDialog("UltraLight Anticoll", fCmdRet, UID_LEN);
                }

            }
            else//mifare one
            {
                //防碰撞
                fCmdRet = RWDev.ISO14443AAnticoll(readerAddr, mifareUID, ref UID_LEN);
                // The box is cleared before the result is checked, so a failed anticollision
                // leaves no stale UID behind.
                textBox14443AUID.Text = "";
                if (fCmdRet == OK)
                    textBox14443AUID.Text = ByteArrayToHexString(mifareUID);
                else
                {
                    ShowResultDialog("ISO14443AAnticoll", fCmdRet, UID_LEN);
                    return;
                }

                //选卡
                fCmdRet = RWDev.ISO14443ASelect(readerAddr, mifareUID, ref tagSelect, ref UID_LEN);
                // A failed select reports the error but leaves the UID from anticollision on
                // screen, so the read and write handlers still treat the tag as one needing
                // authentication.
                if (fCmdRet != OK)
                {
                    ShowResultDialog("ISO14443ASelect", fCmdRet, UID_LEN);
                }
            }
		}

		private void btn14443ARead_Click(object sender, System.EventArgs e)
		{
			byte keyType = 0x00;
            byte[] key = new byte[6];
            string textkey;
			byte sectorNum;
			byte blockAdd;
			byte blockNum;
            byte errorCode = 0;
			byte[] data = new byte[16];
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			// Only an 8-character UID, meaning a 4-byte UID from Get Tag, leads to key
			// authentication. With any other length, including an empty box, the sector is taken
			// as 0.
			if(textBox14443AUID.Text.Length == 8) //要认证密码
			{
				// If neither radio button is checked, keyType stays 0x00, the same as Key A.
				if(rdbtn14443AUseKeyA.Checked) keyType = 0x00;
				else if(rdbtn14443AUseKeyB.Checked) keyType = 0x01;
				if (!byte.TryParse(textBox14443ASector.Text.Trim(), out sectorNum))
				{
					MessageBox.Show("Incorrectness sector", "Warning");
					return;
				}
				// The key must be exactly 12 hex characters, which become the 6 key bytes.
				if (textBox14443AKey.Text.Trim().Length == 12 && IsHexString(textBox14443AKey.Text.Trim()))
				{
					textkey = textBox14443AKey.Text.Trim();
				} 
				else
				{
					MessageBox.Show("Incorrectness Key", "Warning");
					return;
				}
				key = HexStringToByteArray(textkey);
                fCmdRet = RWDev.ISO14443AAuthKey(readerAddr, keyType, sectorNum, key, ref errorCode);
				if(fCmdRet != OK)
				{
					MessageBox.Show("Authentication failed", "Warning");
					return;
				}
			}
			else sectorNum = 0;
			// Example: sector 5 block 2 gives 5*4+2 = 22, and sector 33 block 15 gives 128+16+15 =
			// 159. The byte cast wraps results above 255, so sector 40 block 0 (256) becomes 0.
			// The block number is not limited to the sector's block count.
			if(byte.TryParse(textBox14443ABlockNum.Text.Trim(), out blockNum))
			{
				//如果选择的扇区大于等于32则额外扇区大小为16字节 
				// 32扇区开始每一扇区16byte,则block = 128 + (sector-32)*16 + blockNUM
				if(sectorNum < 32) //4byte,0-31扇区
					blockAdd = (byte)(sectorNum*4 + blockNum);
				else
					blockAdd = (byte)(128 + (sectorNum - 32) * 16 + blockNum);
			} 
			else
			{
				MessageBox.Show("Incorrectness block number", "Warning");
				return;
			}
			//Read
            fCmdRet = RWDev.ISO14443ARead(readerAddr, blockAdd, data, ref errorCode);
			// The box is cleared before the result is checked, so a failed read never leaves old
			// data showing.
			textBox14443ADataReaded.Text = "";
			if(fCmdRet != OK) 
			{
                ShowResultDialog("ISO14443A read", fCmdRet, errorCode);
				return;
			}
			// The 16-byte buffer shows as 32 hex characters.
			textBox14443ADataReaded.Text = ByteArrayToHexString(data);
		}

		private void btn14443AWrite_Click(object sender, System.EventArgs e)
		{
			byte keyType = 0x00;
            byte[] key = new byte[6];
            string textkey;
			byte sectorNum;
			byte blockAdd;
			byte blockNum;
            byte errorCode = 0;
			byte[] data = new byte[16];
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			if(textBox14443AUID.Text.Length == 8) //要认证密码
			{
				if(rdbtn14443AUseKeyA.Checked) keyType = 0x00;
				else if(rdbtn14443AUseKeyB.Checked) keyType = 0x01;
				if (!byte.TryParse(textBox14443ASector.Text.Trim(), out sectorNum))
				{
					MessageBox.Show("Incorrectness sector", "Warning");
					return;
				}
				if (textBox14443AKey.Text.Trim().Length == 12 && IsHexString(textBox14443AKey.Text.Trim()))
				{
					textkey = textBox14443AKey.Text.Trim();
				} 
				else
				{
					MessageBox.Show("Incorrectness Key", "Warning");
					return;
				}
                
				key = HexStringToByteArray(textkey);
                fCmdRet = RWDev.ISO14443AAuthKey(readerAddr, keyType, sectorNum, key, ref errorCode);
				if(fCmdRet != OK)
				{
					// Unlike the read handler, a failed authentication here shows the decoded
					// return code and error byte.
					ShowResultDialog("Authentication", fCmdRet, errorCode);
					return;
				}
			}
			else sectorNum = 0;
			if(byte.TryParse(textBox14443ABlockNum.Text.Trim(), out blockNum))
			{
				//如果选择的扇区大于等于32则额外扇区大小为16字节 
				// 32扇区开始每一扇区16byte,则block = 128 + (sector-32)*16 + blockNUM
				if(sectorNum < 32) //4byte,0-31扇区
					blockAdd = (byte)(sectorNum*4 + blockNum);
				else
					blockAdd = (byte)(128 + (sectorNum - 32) * 16 + blockNum);
			} 
			else
			{
				MessageBox.Show("Incorrectness block number", "Warning");
				return;
			}
			//Write
			if (textBox14443AWriteData.Text.Trim().Length == textBox14443AWriteData.MaxLength && IsHexString(textBox14443AWriteData.Text.Trim()))
			{
				// Reached only when the text has exactly MaxLength hex characters. The focus
				// handler sets that to 8 (4 bytes) for a 14-character UID and 32 (16 bytes)
				// otherwise, and 32 holds until the box first gets focus.
				data =	HexStringToByteArray(textBox14443AWriteData.Text.Trim());
			} 
			else
			{
				MessageBox.Show("Incorrectness data to write", "Warning");
				return;
			}
			fCmdRet = RWDev.ISO14443AWrite(readerAddr, blockAdd, data, ref errorCode);
			ShowResultDialog("ISO14443AWrite", fCmdRet, errorCode);
		}

		private void btn14443BStartGetTag_Click(object sender, System.EventArgs e)
		{
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			isStop14443BGetTag = false;
			timer1.Enabled = true;
			btn14443BStartGetTag.Enabled = false;
			btn14443BStopGetTag.Enabled = true;
		}

		private void btn14443BStopGetTag_Click(object sender, System.EventArgs e)
		{
			if(btnConnect.Enabled)
			{
				MessageBox.Show("Connect to the reader first", "Warning");
				return;
			}
			isStop14443BGetTag = true;
			timer1.Enabled = false;
			btn14443BStartGetTag.Enabled = true;
			btn14443BStopGetTag.Enabled = false;
		}

		private void btnClean14443BUID_Click(object sender, System.EventArgs e)
		{
			listBox14443BUIDList.Items.Clear();
		}

		private void textBox14443AWriteData_GotFocus(object sender, System.EventArgs e)
		{
			// The UID box's length stands in for the tag kind: 14 characters marks a 7-byte UID,
			// and any other length allows a full 16-byte block.
			if (textBox14443AUID.Text.Length == 14)
				textBox14443AWriteData.MaxLength = 8;
			else
				textBox14443AWriteData.MaxLength = 32;
		}

		private void textBox14443AWriteData_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// KeyPress fires before the character enters the text, so the count adds one and
			// rounds up to whole bytes. With 3 characters typed, the fourth key press shows 2
			// bytes.
			label15.Text = "Inputed " + ((textBox14443AWriteData.Text.Length+1)/2).ToString() + " bytes";			
		}

		private void textBox15693Data_GotFocus(object sender, System.EventArgs e)
		{
			// If no tag info has set a block size yet, the value is 0 and the previous MaxLength
			// stays.
			if(ISO15693TagBlockSize == 4)
				textBox15693Data.MaxLength = 8;
			else if(ISO15693TagBlockSize == 8)
				textBox15693Data.MaxLength = 16;			
		}
		#endregion

		#region MSG Windows Designer
		///<summary>
		///  Required designer variable.
		///</summary>
		private System.ComponentModel.IContainer components = null;

		public RR3036MainFrm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// These starting states mark the form as disconnected for every handler that checks
			// btnConnect.Enabled.
			btnConnect.Enabled = true;
			btnDisconnect.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageReader = new System.Windows.Forms.TabPage();
            this.btnCloseRF = new System.Windows.Forms.Button();
            this.btnChangeTo14443B = new System.Windows.Forms.Button();
            this.btnOpenRF = new System.Windows.Forms.Button();
            this.btnChangeTo14443A = new System.Windows.Forms.Button();
            this.btnChangeTo15693 = new System.Windows.Forms.Button();
            this.btnDisconnect = new System.Windows.Forms.Button();
            this.btnConnect = new System.Windows.Forms.Button();
            this.tabPage15693ReadTag = new System.Windows.Forms.TabPage();
            this.btnClean15693UID = new System.Windows.Forms.Button();
            this.listBoxUIDList = new System.Windows.Forms.ListBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btn15693StopScan = new System.Windows.Forms.Button();
            this.btn15693StartScan = new System.Windows.Forms.Button();
            this.tabPage15693RW = new System.Windows.Forms.TabPage();
            this.comboBox15693BlockSize = new System.Windows.Forms.ComboBox();
            this.comboBox15693TagType = new System.Windows.Forms.ComboBox();
            this.textBox15693MaxBlock = new System.Windows.Forms.TextBox();
            this.textBox15693DataReaded = new System.Windows.Forms.TextBox();
            this.textBox15693Data = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.textBox15693BlockNumber = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox15693UIDList = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btn15693Write = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.btn15693Read = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.tabPage14443ARW = new System.Windows.Forms.TabPage();
            this.label15 = new System.Windows.Forms.Label();
            this.textBox14443ABlockNum = new System.Windows.Forms.TextBox();
            this.textBox14443ASector = new System.Windows.Forms.TextBox();
            this.textBox14443AUID = new System.Windows.Forms.TextBox();
            this.btn14443AWrite = new System.Windows.Forms.Button();
            this.btn14443AGetTag = new System.Windows.Forms.Button();
            this.btn14443ARead = new System.Windows.Forms.Button();
            this.textBox14443ADataReaded = new System.Windows.Forms.TextBox();
            this.textBox14443AWriteData = new System.Windows.Forms.TextBox();
            this.textBox14443AKey = new System.Windows.Forms.TextBox();
            this.rdbtn14443AUseKeyB = new System.Windows.Forms.RadioButton();
            this.label12 = new System.Windows.Forms.Label();
            this.rdbtn14443AUseKeyA = new System.Windows.Forms.RadioButton();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.tabPage14443BReadTag = new System.Windows.Forms.TabPage();
            this.btnClean14443BUID = new System.Windows.Forms.Button();
            this.btn14443BStopGetTag = new System.Windows.Forms.Button();
            this.btn14443BStartGetTag = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.listBox14443BUIDList = new System.Windows.Forms.ListBox();
            this.timer1 = new System.Windows.Forms.Timer();
            this.tabControl1.SuspendLayout();
            this.tabPageReader.SuspendLayout();
            this.tabPage15693ReadTag.SuspendLayout();
            this.tabPage15693RW.SuspendLayout();
            this.tabPage14443ARW.SuspendLayout();
            this.tabPage14443BReadTag.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageReader);
            this.tabControl1.Controls.Add(this.tabPage15693ReadTag);
            this.tabControl1.Controls.Add(this.tabPage15693RW);
            this.tabControl1.Controls.Add(this.tabPage14443ARW);
            this.tabControl1.Controls.Add(this.tabPage14443BReadTag);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(238, 265);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageReader
            // 
            this.tabPageReader.Controls.Add(this.btnCloseRF);
            this.tabPageReader.Controls.Add(this.btnChangeTo14443B);
            this.tabPageReader.Controls.Add(this.btnOpenRF);
            this.tabPageReader.Controls.Add(this.btnChangeTo14443A);
            this.tabPageReader.Controls.Add(this.btnChangeTo15693);
            this.tabPageReader.Controls.Add(this.btnDisconnect);
            this.tabPageReader.Controls.Add(this.btnConnect);
            this.tabPageReader.Location = new System.Drawing.Point(4, 25);
            this.tabPageReader.Name = "tabPageReader";
            this.tabPageReader.Size = new System.Drawing.Size(230, 236);
            this.tabPageReader.Text = "Reader Operation";
            // 
            // btnCloseRF
            // 
            this.btnCloseRF.Location = new System.Drawing.Point(127, 75);
            this.btnCloseRF.Name = "btnCloseRF";
            this.btnCloseRF.Size = new System.Drawing.Size(75, 24);
            this.btnCloseRF.TabIndex = 0;
            this.btnCloseRF.Text = "CloseRF";
            this.btnCloseRF.Click += new System.EventHandler(this.btnCloseRF_Click);
            // 
            // btnChangeTo14443B
            // 
            this.btnChangeTo14443B.Location = new System.Drawing.Point(21, 180);
            this.btnChangeTo14443B.Name = "btnChangeTo14443B";
            this.btnChangeTo14443B.Size = new System.Drawing.Size(141, 23);
            this.btnChangeTo14443B.TabIndex = 0;
            this.btnChangeTo14443B.Text = "ChangeTo ISO14443B";
            this.btnChangeTo14443B.Click += new System.EventHandler(this.btnChangeTo14443B_Click);
            // 
            // btnOpenRF
            // 
            this.btnOpenRF.Location = new System.Drawing.Point(21, 75);
            this.btnOpenRF.Name = "btnOpenRF";
            this.btnOpenRF.Size = new System.Drawing.Size(75, 24);
            this.btnOpenRF.TabIndex = 0;
            this.btnOpenRF.Text = "OpenRF";
            this.btnOpenRF.Click += new System.EventHandler(this.btnOpenRF_Click);
            // 
            // btnChangeTo14443A
            // 
            this.btnChangeTo14443A.Location = new System.Drawing.Point(21, 149);
            this.btnChangeTo14443A.Name = "btnChangeTo14443A";
            this.btnChangeTo14443A.Size = new System.Drawing.Size(141, 23);
            this.btnChangeTo14443A.TabIndex = 0;
            this.btnChangeTo14443A.Text = "ChangeTo ISO14443A";
            this.btnChangeTo14443A.Click += new System.EventHandler(this.btnChangeTo14443A_Click);
            // 
            // btnChangeTo15693
            // 
            this.btnChangeTo15693.Location = new System.Drawing.Point(21, 118);
            this.btnChangeTo15693.Name = "btnChangeTo15693";
            this.btnChangeTo15693.Size = new System.Drawing.Size(141, 23);
            this.btnChangeTo15693.TabIndex = 0;
            this.btnChangeTo15693.Text = "ChangeTo ISO15693";
            this.btnChangeTo15693.Click += new System.EventHandler(this.btnChangeTo15693_Click);
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.Location = new System.Drawing.Point(127, 13);
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.Size = new System.Drawing.Size(86, 23);
            this.btnDisconnect.TabIndex = 0;
            this.btnDisconnect.Text = "Disconnect";
            this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnect_Click);
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(21, 13);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(86, 23);
            this.btnConnect.TabIndex = 0;
            this.btnConnect.Text = "Connect";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // tabPage15693ReadTag
            // 
            this.tabPage15693ReadTag.Controls.Add(this.btnClean15693UID);
            this.tabPage15693ReadTag.Controls.Add(this.listBoxUIDList);
            this.tabPage15693ReadTag.Controls.Add(this.label6);
            this.tabPage15693ReadTag.Controls.Add(this.btn15693StopScan);
            this.tabPage15693ReadTag.Controls.Add(this.btn15693StartScan);
            this.tabPage15693ReadTag.Location = new System.Drawing.Point(4, 25);
            this.tabPage15693ReadTag.Name = "tabPage15693ReadTag";
            this.tabPage15693ReadTag.Size = new System.Drawing.Size(230, 236);
            this.tabPage15693ReadTag.Text = "ISO15693 ReadTag";
            // 
            // btnClean15693UID
            // 
            this.btnClean15693UID.Location = new System.Drawing.Point(142, 212);
            this.btnClean15693UID.Name = "btnClean15693UID";
            this.btnClean15693UID.Size = new System.Drawing.Size(72, 20);
            this.btnClean15693UID.TabIndex = 4;
            this.btnClean15693UID.Text = "Clean";
            this.btnClean15693UID.Click += new System.EventHandler(this.btnClean15693UID_Click);
            // 
            // listBoxUIDList
            // 
            this.listBoxUIDList.Location = new System.Drawing.Point(21, 46);
            this.listBoxUIDList.Name = "listBoxUIDList";
            this.listBoxUIDList.Size = new System.Drawing.Size(193, 162);
            this.listBoxUIDList.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(21, 26);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(55, 20);
            this.label6.Text = "UID List";
            // 
            // btn15693StopScan
            // 
            this.btn15693StopScan.Location = new System.Drawing.Point(118, 4);
            this.btn15693StopScan.Name = "btn15693StopScan";
            this.btn15693StopScan.Size = new System.Drawing.Size(96, 20);
            this.btn15693StopScan.TabIndex = 0;
            this.btn15693StopScan.Text = "Stop Scan";
            this.btn15693StopScan.Click += new System.EventHandler(this.btn15693StopScan_Click);
            // 
            // btn15693StartScan
            // 
            this.btn15693StartScan.Location = new System.Drawing.Point(21, 4);
            this.btn15693StartScan.Name = "btn15693StartScan";
            this.btn15693StartScan.Size = new System.Drawing.Size(91, 20);
            this.btn15693StartScan.TabIndex = 0;
            this.btn15693StartScan.Text = "Start Scan";
            this.btn15693StartScan.Click += new System.EventHandler(this.btn15693StartScan_Click);
            // 
            // tabPage15693RW
            // 
            this.tabPage15693RW.Controls.Add(this.comboBox15693BlockSize);
            this.tabPage15693RW.Controls.Add(this.comboBox15693TagType);
            this.tabPage15693RW.Controls.Add(this.textBox15693MaxBlock);
            this.tabPage15693RW.Controls.Add(this.textBox15693DataReaded);
            this.tabPage15693RW.Controls.Add(this.textBox15693Data);
            this.tabPage15693RW.Controls.Add(this.label14);
            this.tabPage15693RW.Controls.Add(this.textBox15693BlockNumber);
            this.tabPage15693RW.Controls.Add(this.label4);
            this.tabPage15693RW.Controls.Add(this.label3);
            this.tabPage15693RW.Controls.Add(this.label2);
            this.tabPage15693RW.Controls.Add(this.comboBox15693UIDList);
            this.tabPage15693RW.Controls.Add(this.label1);
            this.tabPage15693RW.Controls.Add(this.btn15693Write);
            this.tabPage15693RW.Controls.Add(this.label7);
            this.tabPage15693RW.Controls.Add(this.btn15693Read);
            this.tabPage15693RW.Controls.Add(this.label5);
            this.tabPage15693RW.Location = new System.Drawing.Point(4, 25);
            this.tabPage15693RW.Name = "tabPage15693RW";
            this.tabPage15693RW.Size = new System.Drawing.Size(230, 236);
            this.tabPage15693RW.Text = "ISO15693 R/W";
            // 
            // comboBox15693BlockSize
            // 
            this.comboBox15693BlockSize.Items.Add("4 BYTES");
            this.comboBox15693BlockSize.Items.Add("8 BYTES");
            this.comboBox15693BlockSize.Location = new System.Drawing.Point(16, 94);
            this.comboBox15693BlockSize.Name = "comboBox15693BlockSize";
            this.comboBox15693BlockSize.Size = new System.Drawing.Size(80, 23);
            this.comboBox15693BlockSize.TabIndex = 22;
            // 
            // comboBox15693TagType
            // 
            this.comboBox15693TagType.Items.Add("TYPE A");
            this.comboBox15693TagType.Items.Add("TYPE B");
            this.comboBox15693TagType.Location = new System.Drawing.Point(14, 48);
            this.comboBox15693TagType.Name = "comboBox15693TagType";
            this.comboBox15693TagType.Size = new System.Drawing.Size(80, 23);
            this.comboBox15693TagType.TabIndex = 14;
            // 
            // textBox15693MaxBlock
            // 
            this.textBox15693MaxBlock.BackColor = System.Drawing.SystemColors.Control;
            this.textBox15693MaxBlock.Location = new System.Drawing.Point(117, 49);
            this.textBox15693MaxBlock.Name = "textBox15693MaxBlock";
            this.textBox15693MaxBlock.ReadOnly = true;
            this.textBox15693MaxBlock.Size = new System.Drawing.Size(97, 23);
            this.textBox15693MaxBlock.TabIndex = 7;
            // 
            // textBox15693DataReaded
            // 
            this.textBox15693DataReaded.BackColor = System.Drawing.SystemColors.Control;
            this.textBox15693DataReaded.Location = new System.Drawing.Point(82, 183);
            this.textBox15693DataReaded.Name = "textBox15693DataReaded";
            this.textBox15693DataReaded.Size = new System.Drawing.Size(133, 23);
            this.textBox15693DataReaded.TabIndex = 7;
            // 
            // textBox15693Data
            // 
            this.textBox15693Data.Location = new System.Drawing.Point(82, 127);
            this.textBox15693Data.Name = "textBox15693Data";
            this.textBox15693Data.Size = new System.Drawing.Size(133, 23);
            this.textBox15693Data.TabIndex = 7;
            this.textBox15693Data.GotFocus += new System.EventHandler(this.textBox15693Data_GotFocus);
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(14, 74);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(82, 20);
            this.label14.Text = "BlockSize:";
            // 
            // textBox15693BlockNumber
            // 
            this.textBox15693BlockNumber.Location = new System.Drawing.Point(117, 94);
            this.textBox15693BlockNumber.Name = "textBox15693BlockNumber";
            this.textBox15693BlockNumber.Size = new System.Drawing.Size(98, 23);
            this.textBox15693BlockNumber.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(115, 74);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(82, 20);
            this.label4.Text = "Block(Dec):";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(117, 30);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(104, 19);
            this.label3.Text = "Maximum Block:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 29);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 20);
            this.label2.Text = "TagType:";
            // 
            // comboBox15693UIDList
            // 
            this.comboBox15693UIDList.Location = new System.Drawing.Point(52, 5);
            this.comboBox15693UIDList.Name = "comboBox15693UIDList";
            this.comboBox15693UIDList.Size = new System.Drawing.Size(163, 23);
            this.comboBox15693UIDList.TabIndex = 2;
            this.comboBox15693UIDList.SelectedIndexChanged += new System.EventHandler(this.comboBox15693UIDList_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(13, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 20);
            this.label1.Text = "UID:";
            // 
            // btn15693Write
            // 
            this.btn15693Write.Location = new System.Drawing.Point(134, 156);
            this.btn15693Write.Name = "btn15693Write";
            this.btn15693Write.Size = new System.Drawing.Size(81, 19);
            this.btn15693Write.TabIndex = 0;
            this.btn15693Write.Text = "Write";
            this.btn15693Write.Click += new System.EventHandler(this.btn15693Write_Click);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(13, 184);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(81, 20);
            this.label7.Text = "Data(Hex):";
            // 
            // btn15693Read
            // 
            this.btn15693Read.Location = new System.Drawing.Point(134, 213);
            this.btn15693Read.Name = "btn15693Read";
            this.btn15693Read.Size = new System.Drawing.Size(81, 19);
            this.btn15693Read.TabIndex = 0;
            this.btn15693Read.Text = "Read";
            this.btn15693Read.Click += new System.EventHandler(this.btn15693Read_Click);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(13, 128);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(72, 20);
            this.label5.Text = "Data(Hex):";
            // 
            // tabPage14443ARW
            // 
            this.tabPage14443ARW.Controls.Add(this.label15);
            this.tabPage14443ARW.Controls.Add(this.textBox14443ABlockNum);
            this.tabPage14443ARW.Controls.Add(this.textBox14443ASector);
            this.tabPage14443ARW.Controls.Add(this.textBox14443AUID);
            this.tabPage14443ARW.Controls.Add(this.btn14443AWrite);
            this.tabPage14443ARW.Controls.Add(this.btn14443AGetTag);
            this.tabPage14443ARW.Controls.Add(this.btn14443ARead);
            this.tabPage14443ARW.Controls.Add(this.textBox14443ADataReaded);
            this.tabPage14443ARW.Controls.Add(this.textBox14443AWriteData);
            this.tabPage14443ARW.Controls.Add(this.textBox14443AKey);
            this.tabPage14443ARW.Controls.Add(this.rdbtn14443AUseKeyB);
            this.tabPage14443ARW.Controls.Add(this.label12);
            this.tabPage14443ARW.Controls.Add(this.rdbtn14443AUseKeyA);
            this.tabPage14443ARW.Controls.Add(this.label10);
            this.tabPage14443ARW.Controls.Add(this.label9);
            this.tabPage14443ARW.Controls.Add(this.label11);
            this.tabPage14443ARW.Controls.Add(this.label8);
            this.tabPage14443ARW.Location = new System.Drawing.Point(4, 25);
            this.tabPage14443ARW.Name = "tabPage14443ARW";
            this.tabPage14443ARW.Size = new System.Drawing.Size(230, 236);
            this.tabPage14443ARW.Text = "Mifare one R/W";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(127, 88);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(101, 16);
            this.label15.Text = "Inputed 0 bytes";
            // 
            // textBox14443ABlockNum
            // 
            this.textBox14443ABlockNum.Location = new System.Drawing.Point(94, 62);
            this.textBox14443ABlockNum.MaxLength = 2;
            this.textBox14443ABlockNum.Name = "textBox14443ABlockNum";
            this.textBox14443ABlockNum.Size = new System.Drawing.Size(125, 23);
            this.textBox14443ABlockNum.TabIndex = 8;
            this.textBox14443ABlockNum.Text = "0";
            // 
            // textBox14443ASector
            // 
            this.textBox14443ASector.Location = new System.Drawing.Point(63, 37);
            this.textBox14443ASector.MaxLength = 2;
            this.textBox14443ASector.Name = "textBox14443ASector";
            this.textBox14443ASector.Size = new System.Drawing.Size(156, 23);
            this.textBox14443ASector.TabIndex = 8;
            this.textBox14443ASector.Text = "0";
            // 
            // textBox14443AUID
            // 
            this.textBox14443AUID.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.textBox14443AUID.Location = new System.Drawing.Point(40, 12);
            this.textBox14443AUID.MaxLength = 12;
            this.textBox14443AUID.Name = "textBox14443AUID";
            this.textBox14443AUID.Size = new System.Drawing.Size(93, 19);
            this.textBox14443AUID.TabIndex = 8;
            // 
            // btn14443AWrite
            // 
            this.btn14443AWrite.Location = new System.Drawing.Point(124, 160);
            this.btn14443AWrite.Name = "btn14443AWrite";
            this.btn14443AWrite.Size = new System.Drawing.Size(95, 20);
            this.btn14443AWrite.TabIndex = 6;
            this.btn14443AWrite.Text = "Write";
            this.btn14443AWrite.Click += new System.EventHandler(this.btn14443AWrite_Click);
            // 
            // btn14443AGetTag
            // 
            this.btn14443AGetTag.Location = new System.Drawing.Point(142, 11);
            this.btn14443AGetTag.Name = "btn14443AGetTag";
            this.btn14443AGetTag.Size = new System.Drawing.Size(77, 20);
            this.btn14443AGetTag.TabIndex = 6;
            this.btn14443AGetTag.Text = "Get Tag";
            this.btn14443AGetTag.Click += new System.EventHandler(this.btn14443AGetTag_Click);
            // 
            // btn14443ARead
            // 
            this.btn14443ARead.Location = new System.Drawing.Point(14, 160);
            this.btn14443ARead.Name = "btn14443ARead";
            this.btn14443ARead.Size = new System.Drawing.Size(88, 20);
            this.btn14443ARead.TabIndex = 6;
            this.btn14443ARead.Tag = "";
            this.btn14443ARead.Text = "Read";
            this.btn14443ARead.Click += new System.EventHandler(this.btn14443ARead_Click);
            // 
            // textBox14443ADataReaded
            // 
            this.textBox14443ADataReaded.BackColor = System.Drawing.SystemColors.Control;
            this.textBox14443ADataReaded.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.textBox14443ADataReaded.Location = new System.Drawing.Point(8, 206);
            this.textBox14443ADataReaded.MaxLength = 12;
            this.textBox14443ADataReaded.Name = "textBox14443ADataReaded";
            this.textBox14443ADataReaded.ReadOnly = true;
            this.textBox14443ADataReaded.Size = new System.Drawing.Size(211, 19);
            this.textBox14443ADataReaded.TabIndex = 5;
            // 
            // textBox14443AWriteData
            // 
            this.textBox14443AWriteData.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.textBox14443AWriteData.Location = new System.Drawing.Point(8, 107);
            this.textBox14443AWriteData.MaxLength = 32;
            this.textBox14443AWriteData.Name = "textBox14443AWriteData";
            this.textBox14443AWriteData.Size = new System.Drawing.Size(195, 19);
            this.textBox14443AWriteData.TabIndex = 5;
            this.textBox14443AWriteData.GotFocus += new System.EventHandler(this.textBox14443AWriteData_GotFocus);
            this.textBox14443AWriteData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox14443AWriteData_KeyPress);
            // 
            // textBox14443AKey
            // 
            this.textBox14443AKey.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.textBox14443AKey.Location = new System.Drawing.Point(124, 133);
            this.textBox14443AKey.MaxLength = 12;
            this.textBox14443AKey.Name = "textBox14443AKey";
            this.textBox14443AKey.Size = new System.Drawing.Size(95, 19);
            this.textBox14443AKey.TabIndex = 5;
            this.textBox14443AKey.Text = "FFFFFFFFFFFF";
            // 
            // rdbtn14443AUseKeyB
            // 
            this.rdbtn14443AUseKeyB.Location = new System.Drawing.Point(68, 134);
            this.rdbtn14443AUseKeyB.Name = "rdbtn14443AUseKeyB";
            this.rdbtn14443AUseKeyB.Size = new System.Drawing.Size(58, 20);
            this.rdbtn14443AUseKeyB.TabIndex = 4;
            this.rdbtn14443AUseKeyB.TabStop = false;
            this.rdbtn14443AUseKeyB.Text = "Key B";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(8, 184);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(110, 20);
            this.label12.Text = "Tag Data(Hex):";
            // 
            // rdbtn14443AUseKeyA
            // 
            this.rdbtn14443AUseKeyA.Checked = true;
            this.rdbtn14443AUseKeyA.Location = new System.Drawing.Point(8, 134);
            this.rdbtn14443AUseKeyA.Name = "rdbtn14443AUseKeyA";
            this.rdbtn14443AUseKeyA.Size = new System.Drawing.Size(59, 20);
            this.rdbtn14443AUseKeyA.TabIndex = 4;
            this.rdbtn14443AUseKeyA.Text = "Key A";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(8, 88);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(110, 16);
            this.label10.Text = "Write Data(Hex):";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(8, 63);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(94, 20);
            this.label9.Tag = "";
            this.label9.Text = "Block Number:";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 12);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(34, 20);
            this.label11.Text = "UID:";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 37);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(49, 20);
            this.label8.Text = "Sector:";
            // 
            // tabPage14443BReadTag
            // 
            this.tabPage14443BReadTag.Controls.Add(this.btnClean14443BUID);
            this.tabPage14443BReadTag.Controls.Add(this.btn14443BStopGetTag);
            this.tabPage14443BReadTag.Controls.Add(this.btn14443BStartGetTag);
            this.tabPage14443BReadTag.Controls.Add(this.label13);
            this.tabPage14443BReadTag.Controls.Add(this.listBox14443BUIDList);
            this.tabPage14443BReadTag.Location = new System.Drawing.Point(4, 25);
            this.tabPage14443BReadTag.Name = "tabPage14443BReadTag";
            this.tabPage14443BReadTag.Size = new System.Drawing.Size(230, 236);
            this.tabPage14443BReadTag.Text = "ISO14443B Mode";
            // 
            // btnClean14443BUID
            // 
            this.btnClean14443BUID.Location = new System.Drawing.Point(142, 213);
            this.btnClean14443BUID.Name = "btnClean14443BUID";
            this.btnClean14443BUID.Size = new System.Drawing.Size(72, 20);
            this.btnClean14443BUID.TabIndex = 4;
            this.btnClean14443BUID.Text = "Clean";
            this.btnClean14443BUID.Click += new System.EventHandler(this.btnClean14443BUID_Click);
            // 
            // btn14443BStopGetTag
            // 
            this.btn14443BStopGetTag.Location = new System.Drawing.Point(133, 7);
            this.btn14443BStopGetTag.Name = "btn14443BStopGetTag";
            this.btn14443BStopGetTag.Size = new System.Drawing.Size(81, 20);
            this.btn14443BStopGetTag.TabIndex = 2;
            this.btn14443BStopGetTag.Text = "Stop";
            this.btn14443BStopGetTag.Click += new System.EventHandler(this.btn14443BStopGetTag_Click);
            // 
            // btn14443BStartGetTag
            // 
            this.btn14443BStartGetTag.Location = new System.Drawing.Point(20, 7);
            this.btn14443BStartGetTag.Name = "btn14443BStartGetTag";
            this.btn14443BStartGetTag.Size = new System.Drawing.Size(81, 20);
            this.btn14443BStartGetTag.TabIndex = 2;
            this.btn14443BStartGetTag.Text = "Start";
            this.btn14443BStartGetTag.Click += new System.EventHandler(this.btn14443BStartGetTag_Click);
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(20, 29);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(127, 15);
            this.label13.Text = "ISO14443B PUPI List";
            // 
            // listBox14443BUIDList
            // 
            this.listBox14443BUIDList.Location = new System.Drawing.Point(20, 47);
            this.listBox14443BUIDList.Name = "listBox14443BUIDList";
            this.listBox14443BUIDList.Size = new System.Drawing.Size(194, 162);
            this.listBox14443BUIDList.TabIndex = 0;
            // 
            // timer1
            // 
            this.timer1.Interval = 600;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // RR3036MainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(238, 265);
            this.Controls.Add(this.tabControl1);
            this.Name = "RR3036MainFrm";
            this.Text = "RR3036 Demo V1.0";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.RR3036MainFrm_Closing);
            this.Load += new System.EventHandler(this.RR3036MainFrm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPageReader.ResumeLayout(false);
            this.tabPage15693ReadTag.ResumeLayout(false);
            this.tabPage15693RW.ResumeLayout(false);
            this.tabPage14443ARW.ResumeLayout(false);
            this.tabPage14443BReadTag.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		#endregion
		#region MSG Data
		private TabControl tabControl1;
		private TabPage tabPageReader;
		private TabPage tabPage15693ReadTag;
		private TabPage tabPage14443BReadTag;
		private Button btnDisconnect;
		private Button btnConnect;
		private Button btn15693StartScan;
		private Button btn15693StopScan;
		private ListBox listBoxUIDList;
		private Label label6;
		private Button btnChangeTo14443B;
		private Button btnChangeTo14443A;
		private Button btnChangeTo15693;
		private Button btnCloseRF;
		private Button btnOpenRF;
		private TabPage tabPage15693RW;
		private Label label3;
		private Label label2;
		private ComboBox comboBox15693UIDList;
		private Label label1;
		private Button btn15693Write;
		private Button btn15693Read;
		private Label label4;
		private TextBox textBox15693MaxBlock;
		private TextBox textBox15693Data;
		private TextBox textBox15693BlockNumber;
		private Label label5;
		private TabPage tabPage14443ARW;
		private Label label10;
		private Label label9;
		private Label label8;
		private TextBox textBox14443AKey;
		private TextBox textBox14443AWriteData;
		private Button btn14443AWrite;
		private Button btn14443ARead;
		private Label label11;
		private TextBox textBox14443ABlockNum;
		private TextBox textBox14443ASector;
		private TextBox textBox14443AUID;
		private Button btn14443AGetTag;
		private TextBox textBox14443ADataReaded;
		private Label label12;
		private Button btn14443BStopGetTag;
		private Button btn14443BStartGetTag;
		private Label label13;
		private ListBox listBox14443BUIDList;
		private TextBox textBox15693DataReaded;
		private Label label7;
		private RadioButton rdbtn14443AUseKeyB;
		private RadioButton rdbtn14443AUseKeyA;
	    private Timer timer1;
		private Button btnClean15693UID;
	    private ComboBox comboBox15693TagType;
	    private Label label14;
        private Button btnClean14443BUID;
        /// <summary>
        /// Passed to every reader command. It starts at 0xff, is reset to 0xff on each connect, and
        /// may be replaced by GetReaderInfo.
        /// </summary>
        private byte readerAddr = 0xff;		//设备地址
		private bool fAppClose = false;
		/// <summary>
		/// Holds the most recent command result shared by all handlers; each handler overwrites it
		/// before reading it.
		/// </summary>
		int fCmdRet = communicationErr;

		/// <summary>
		/// This and isStop14443BGetTag together decide whether timer1_Tick turns the timer back on;
		/// both start true, so nothing polls until Start is pressed.
		/// </summary>
		private bool isStop15693Inventory = true;

		private bool isStop14443BGetTag = true;
        /// <summary>
        /// Reused on every inventory as the output buffer; each tag takes 9 bytes of it.
        /// </summary>
        private byte[] DSFIDAndUID = new byte[20 * 8];
		/// <summary>
		/// Replaced whenever a UID is picked in the 15693 combo box; both block read and block
		/// write address this UID.
		/// </summary>
		private byte[] selectUID=new byte[8];
		/// <summary>
		/// Block size in bytes (4 or 8) from the last tag info lookup. It stays 0 until a lookup
		/// succeeds with a known manufacturer code.
		/// </summary>
		private byte ISO15693TagBlockSize = 0;

        /// <summary>
        /// These hold the UID from the latest Get Tag; only mifareUID is passed on to the select
        /// call.
        /// </summary>
        private byte[] ultraLightUID = new byte[7]; //UltraLight UID
		private byte[] mifareUID = new byte[4]; //mifare one UID

		private Label label15;
		private ComboBox comboBox15693BlockSize;
		#endregion

		private void RR3036MainFrm_Load(object sender, EventArgs e)
		{
			// Calls BthPowerOff and then BthPowerOn when the form loads, so the On call always
			// starts from a powered-off state.
			Urovo.Device.BthPowerOff();
			Urovo.Device.BthPowerOn();
		}

		private void RR3036MainFrm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Turns the same power off again when the form closes.
			Urovo.Device.BthPowerOff();
		}


	}
}
