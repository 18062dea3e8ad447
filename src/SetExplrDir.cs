/*
 * Fills a text box in another window with a stored directory string and presses Enter there. The
 * constructor keeps two window handles and the string. SetDir first sends focus, a
 * left-button-down and an Enter key-down to the hExplr window. It then goes down from pMsc_prg1
 * through a comboboxex32 child, that window's combobox child and the combobox's edit child. If
 * hExplr or pMsc_prg1 is zero, or a class is not found, nothing is written.
 */
using System.Runtime.InteropServices;
using System;

namespace tGBandObj
{
    class SetExplrDir
    {
        private const int VK_RETURN = 0xd;
        private const int MK_LBUTTON = 0x1;

        /// <summary>
        /// Directory text written into the edit control; SetDir reads its Length, so it must not be
        /// null once an edit is reached.
        /// </summary>
        private string strDir;
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetClassName(IntPtr hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, int wFlag);

        private IntPtr hExplr = new IntPtr(0);
        private IntPtr pMsc_prg1 = new IntPtr(0);
        public SetExplrDir(IntPtr pmsc_prg, IntPtr hWnd, string Dir)
        {
            pMsc_prg1 = pmsc_prg;
            hExplr = hWnd;
            strDir = Dir;
        }
        public void SetDir()
        {
            System.Text.StringBuilder strBuffer = new System.Text.StringBuilder(256);
            String ClassName = "";
            bool found = false;
            IntPtr pTemp = new System.IntPtr(0);

            if (hExplr.ToInt32() != 0)
            {
                // 0x7 is WM_SETFOCUS, 0x201 is WM_LBUTTONDOWN and 0x100 is WM_KEYDOWN. SendMessage
                // waits for the target to handle each one, so they arrive in this order.
                tGBandObj.Win32.User32.SendMessage(hExplr, 0x7, 0, "");
                tGBandObj.Win32.User32.SendMessage(hExplr, 0x201, MK_LBUTTON, "");
                tGBandObj.Win32.User32.SendMessage(hExplr, 0x100, VK_RETURN, "");

                if (pMsc_prg1.ToInt32() != 0)
                {
                    // Flag 5 is GW_CHILD (first child) and flag 2 is GW_HWNDNEXT (next sibling),
                    // so each loop checks only direct children, not deeper descendants.
                    pTemp = GetWindow(pMsc_prg1, 5);
                    while (pTemp.ToInt32() != 0)
                    {
                        GetClassName(pTemp, strBuffer, 256);
                        ClassName = strBuffer.ToString();
                        // Lowercasing makes the class match ignore case.
                        ClassName = ClassName.ToLower();
                        if (ClassName == "comboboxex32")
                        {
                            found = true;
                            break;
                        }
                        pTemp = GetWindow(pTemp, 2);
                    }
                    if (found)
                    {
                        // Reset so the combobox search reports only its own result.
                        found = false;
                        pTemp = GetWindow(pTemp, 5);
                        while (pTemp.ToInt32() != 0)
                        {
                            GetClassName(pTemp, strBuffer, 256);
                            ClassName = strBuffer.ToString();
                            ClassName = ClassName.ToLower();
                            if (ClassName == "combobox")
                            {
                                found = true;
                                break;
                            }
                            pTemp = GetWindow(pTemp, 2);
                        }

                        if (found)
                        {
                            pTemp = GetWindow(pTemp, 5);

                            while (pTemp.ToInt32() != 0)
                            {
                                GetClassName(pTemp, strBuffer, 256);
                                ClassName = strBuffer.ToString();
                                ClassName = ClassName.ToLower();
                                if (ClassName == "edit")
                                {
                                    // 0xC is WM_SETTEXT; the string goes in lParam.
                                    tGBandObj.Win32.User32.SendMessage(pTemp, 0xC, strDir.Length, strDir);
                                    tGBandObj.Win32.User32.SendMessage(pTemp, 0x100, VK_RETURN, "");
                                    // Stops at the first edit child.
                                    return;
                                }
                                pTemp = GetWindow(pTemp, 2);
                            }
                        }
                    }
                }
            }
        }
    }
}
