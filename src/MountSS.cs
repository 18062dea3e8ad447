using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using tGBandObj.Win32;
using System.IO.Pipes;
using System.Security.Principal;

namespace tGBandObj
{
	/// <summary>
	/// Sends MOUNT or UNMOUNT commands to a local service over a named pipe and types a path into
	/// the file browser's address bar.
	/// </summary>
	class MountSS
	{
		const int VK_RETURN = 0x0D; // Enter key
		const int MK_LBUTTON = 0x0001;
		/// <summary>
		/// Reply buffer in bytes: at most 4096 UTF-16 characters per read.
		/// </summary>
		public const int BUFFER_SIZE = 8192;

		private string ssid;
		private string TargetHD;
		private string ComputerName;
		private string MntedSsid;
		private string MntedTargHd;
		//
		public static string NewDir;
			
		[DllImport("user32.dll", EntryPoint="GetClassName", SetLastError=true)]
		internal static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
		[DllImport("user32.dll", EntryPoint="GetWindow")]
		public static extern IntPtr GetWindow(IntPtr hWnd, int wFlag);
		//Create an IntPtr for the application that launches this class
		private IntPtr iptr_MscPrg32 = new IntPtr(0); // create an IntPtr for the main form of calling application
		private IntPtr iptr_Toolbar = new IntPtr(0); // create an IntPtr for the toolbar of calling application
		
		public MountSS(IntPtr mscPrg32, IntPtr toolbar, string mountedSSID, string mountedHdName,string mountedCmpName, string NewSsid, string NewTargHd)
		{   // Constructor
			iptr_MscPrg32 = mscPrg32; // Copy the received IntPtr to use for message declaration
			iptr_Toolbar = toolbar;
			MntedSsid = mountedSSID;
			MntedTargHd =  mountedHdName;
			ComputerName= mountedCmpName;
			ssid = NewSsid;
			TargetHD = NewTargHd;
		}
		
		/// <summary>
		/// Window handles stay zero here, so SetDir sends nothing. ssid and TargetHD stay null.
		/// </summary>
		public MountSS(string mntedSnapSID, string mntedTargetHd, string computer_name)
		{   // Constructor
			MntedSsid = mntedSnapSID;
			MntedTargHd = mntedTargetHd;
			ComputerName= computer_name;
		}
		
		public void Mount()
		{
			string pipStr = null;
			// Order: show TargetHD, unmount the previous snapshot if one is recorded, mount the
			// new one, then show the returned folder.
			SetDir(TargetHD);
			if (MntedSsid != null)
			{
				// Commands are UTF-16 text with a trailing NUL, using the fields -id:,
				// -backupTarget: and -machine:.
				pipStr = "UNMOUNT" + " -id:" + MntedSsid + " -backupTarget:" + MntedTargHd + " -machine:" + ComputerName + "\0";
				BCLSystemIOPipeClient(pipStr);
			}
			
			pipStr = "MOUNT" + " -id:" + ssid + " -backupTarget:" + TargetHD + " -machine:" + ComputerName + "\0";
			
			// The reply is the mounted folder, or "" when the pipe call failed.
			NewDir = BCLSystemIOPipeClient(pipStr);

			SetDir(NewDir);

		}
		
		public void UnMount()
		{
			string pipStr = "UNMOUNT" + " -id:" + MntedSsid + " -backupTarget:" + MntedTargHd + " -machine:" + ComputerName + "\0";

			BCLSystemIOPipeClient(pipStr);
		}
		
		public void SetDir(string tDir)
		{
			StringBuilder cName = new StringBuilder(256);
			string className = "";
			bool found = false;
			IntPtr hdrHwnd = new System.IntPtr(0); 
			//exlore,chiled of mscprg
			if (iptr_Toolbar.ToInt32() != 0)
			{
				User32.SendMessage(iptr_Toolbar, 0x0007, 0, ""); //0x0007 WM_SETFOCUS, set focus address bar 
				User32.SendMessage(iptr_Toolbar, 0x0201, MK_LBUTTON, "");//0x0201 WM_LBUTTONDOWN, first simulate a left key down-up, the path bar appear 
				User32.SendMessage(iptr_Toolbar, 0x100, VK_RETURN, "");	//0x0100 WM_KEYDOWN, simulate a enter key down, the dir listbox appear 		
				//
				if (iptr_MscPrg32.ToInt32() != 0)//exlore
				{
					// GetWindow 5 is GW_CHILD and 2 is GW_HWNDNEXT. The walk finds ComboBoxEx32,
					// then its ComboBox child, then that one's Edit child. Class names are
					// lowercased before comparing. If any level is missing, nothing is sent.
					hdrHwnd = MountSS.GetWindow(iptr_MscPrg32, 5); 
					while (hdrHwnd.ToInt32() != 0)
					{
						MountSS.GetClassName(hdrHwnd, cName, 256);	// Get the windows class
					    className = cName.ToString();
					    className = className.ToLower();
					    if (className == "comboboxex32")
					    {
					    	found = true;
					    	break;
					  	}
		              	hdrHwnd = MountSS.GetWindow(hdrHwnd, 0x00000002); // Get the next window	
					}
					
					if (found)
					{
						found = false;
						hdrHwnd = MountSS.GetWindow(hdrHwnd, 5); 
					    while (hdrHwnd.ToInt32() != 0)
					    {
					    	MountSS.GetClassName(hdrHwnd, cName, 256);	// Get the windows class
					    	className = cName.ToString();
					    	className = className.ToLower();
					    	if (className == "combobox")
					    	{
					    		found = true;
					    		break;
					    	}
					    	hdrHwnd = MountSS.GetWindow(hdrHwnd, 0x00000002); // Get the next window		 
						}
					    
					    if (found)
					    {
					    	hdrHwnd = MountSS.GetWindow(hdrHwnd, 5);
					    	while (hdrHwnd.ToInt32() != 0)
					    	{
					    		MountSS.GetClassName(hdrHwnd, cName, 256);	// Get the windows class
					    		className = cName.ToString();
					    		className = className.ToLower();
					    		if (className == "edit")
					    		{
					    			// 0x000C is WM_SETTEXT. Only the first Edit found receives the
					    			// path and the Enter.
					    			User32.SendMessage(hdrHwnd, 0x000C, tDir.Length, tDir); //Pass the path string to be loaded
									User32.SendMessage(hdrHwnd, 0x100, VK_RETURN, "");		//		Press the Enter key to load the new contents 					    			
					    			return;
					    		}
					    		hdrHwnd = MountSS.GetWindow(hdrHwnd, 0x00000002); // Get the next window	
					    	}
					    }
					}
				}
			}
		}
		
		public string BCLSystemIOPipeClient(string strCmd)
		{
			string serverName = ".";
			string pipeName = "Sr2NamedPipe" ;
			string recStr = "";

			NamedPipeClientStream pClient = null;
			try
			{
				// "." is the local machine. Anonymous level keeps the server from impersonating
				// the caller. Connect waits up to 10000 ms.
				pClient = new NamedPipeClientStream(serverName, pipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Anonymous);
				pClient.Connect(10000);
				// Message mode makes IsMessageComplete mark the end of one reply.
				pClient.ReadMode = PipeTransmissionMode.Message; //ReadMode
				byte[] readBuffer = new byte[BUFFER_SIZE];				
				byte[] writeBuffer = System.Text.Encoding.Unicode.GetBytes(strCmd);
				if (pClient.CanWrite)
				{
        			pClient.Write(writeBuffer, 0, writeBuffer.Length);
				}
				
				pClient.Flush();
				
				do
				{
					if (pClient.CanRead)                  
					{
						pClient.Read(readBuffer, 0, BUFFER_SIZE);	
						// Decodes the whole buffer and cuts at the first NUL, so the reply must
						// end with a NUL that fits within the buffer.
						recStr = System.Text.Encoding.Unicode.GetString(readBuffer);						
						int index = recStr.IndexOf ( '\0');
						recStr = recStr.Remove(index);
					}
				} while (!pClient.IsMessageComplete);
			} catch (System.TimeoutException ex)
				{
					MessageBox.Show(ex.Message, "err004");
				} catch (System.Exception ex)
				{
					// Any failure is shown in a message box, and the method returns "".
					MessageBox.Show(ex.Message, "err005");
				} finally 
				{
				if (pClient != null)
				{
        			pClient.Close();
				}
 			}
			return recStr;	
		}
	}
}
