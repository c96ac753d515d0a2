/*
 * Rebuilds one PST file from a directory tree of per-folder data files. RestorePST clears the temp
 * folder, logs on a Redemption session, recreates the target PST and hands its IPM root to the
 * recursive walk. At each directory, each data file is mounted as a temporary PST store, and its
 * matching sync file supplies a folder name. Its root-level items are copied into a new folder
 * under the current parent before the temporary store is removed. Subdirectories recurse under the
 * last folder created at that level, or under the same parent if none was, and caught errors are
 * logged while the walk continues.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Dk_ExchangeObjects;
using Dk_ExchangeObjects.Dk_ExchangeObjects;
using Microsoft.Win32;
using System.IO;
using Redemption;
using System.Reflection;

namespace PST_RestorerLogic
{
    public class PST_Restorer
    {
        string destPSTFile = "Recovered.pst";
        string sourcePath = string.Empty;
        bool ClearDeletedMessages = false;
        string TempFolder = ".\\TEMP";
        string pst_Ext = ".DK_ExchData";
        /// <summary>
        /// Shared with the recursive walk, which saves it after each restored data file.
        /// </summary>
        IRDOPstStore TargetpstStore = null;
        public PST_Restorer(string SourcePath, bool clearDeletedMsgs)
        {
            sourcePath = SourcePath;
            ClearDeletedMessages = clearDeletedMsgs;            
        }

        public void RestorePST()
        {
            // A failure, such as the folder not existing, is ignored.
            try { System.IO.Directory.Delete(TempFolder, true); } catch { }

            RDOSession Session = new RDOSession();
            // If the default logon throws, the session logs on to the named mailbox on this
            // machine instead.
            try { Session.Logon(Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value); }
            catch { Session.LogonExchangeMailbox("administrator", Environment.MachineName); }
          
            // Deleting an existing target makes the new store start empty.
            if (File.Exists(destPSTFile))
                File.Delete(destPSTFile);
            TargetpstStore = Session.Stores.AddPSTStore(destPSTFile, Missing.Value, Missing.Value);
                        
            RecursiveRestoreFoldersToPst(sourcePath, TargetpstStore.IPMRootFolder, Session);
            
			TargetpstStore.Save();            
            TargetpstStore.Remove();
            Session.Logoff();
        }

        private void RecursiveRestoreFoldersToPst(string sourcePath, RDOFolder root, RDOSession curSession)
        {
            DirectoryInfo rootDir = new DirectoryInfo(sourcePath);
            RDOFolder newRoot = null;
           
            try
            {     
                //read all PST files and retore it
                FileInfo[] pstDatas = rootDir.GetFiles("*" + pst_Ext);
                foreach (FileInfo fi in pstDatas)
                {
                    IRDOPstStore TemppstStore = null;
                    try
                    {
                        TemppstStore = curSession.Stores.AddPSTStore(fi.FullName, Missing.Value, Missing.Value);                        

                        #region Restore PST Object
                            // Only the first matching sync file is used; if none exists, the
                            // indexing below throws and the catch logs the error and removes the
                            // temporary store.
                            FileInfo[] syncFiles = rootDir.GetFiles(Path.GetFileNameWithoutExtension(fi.Name) + ".DK_ExchSyncData");
                            // The folder name comes from the sync file named like the data file
                            // being restored.
                            FolderData syncData = new FolderData(syncFiles[0].FullName);                            
                            syncData.Desrialize();
                            string newFolderName = syncData.DataFullName;
                            // Keeps the text after the last backslash and strips the sync
                            // extension, so a stored name ending in \Inbox.DK_ExchSyncData gives
                            // Inbox.
                            newFolderName = newFolderName.Substring(newFolderName.LastIndexOf('\\') + 1);
                            newFolderName = newFolderName.Replace(".DK_ExchSyncData", "");
                            newRoot = root.Folders.Add(newFolderName);

                            // Redemption item collections are 1-based, so the loop runs from 1
                            // through Count inclusive.
                            for (int i = 1; i <= TemppstStore.IPMRootFolder.Items.Count; i++)
                                    TemppstStore.IPMRootFolder.Items[i].CopyTo(newRoot);

                            TargetpstStore.Save();
                            TemppstStore.Remove();
                        #endregion                        
                    }
                    catch (Exception r)
                    {
                        WriteToLog("Error Restoring a pst : " + fi.FullName);
                        WriteToLog(r.Message);
                        if (TemppstStore != null)
                            TemppstStore.Remove();
                    }
                }

                //restore sub folders
                try
                {
                    DirectoryInfo[] DKdirs = rootDir.GetDirectories();
                    foreach (DirectoryInfo DK_Dir in DKdirs)
                    {
                        // newRoot is the folder made for the last data file handled here, so with
                        // several data files every subdirectory goes under that one.
                        if (newRoot == null)
                            RecursiveRestoreFoldersToPst(DK_Dir.FullName, root, curSession);
                        else
                            RecursiveRestoreFoldersToPst(DK_Dir.FullName, newRoot, curSession);
                    }
                }
                catch(Exception r)
                {
                    WriteToLog("Error Restoring : " + sourcePath);
                    WriteToLog(r.Message);
                }
            }
            catch (Exception rtr)
            {
                WriteToLog("Error Restoring : " + sourcePath);
                WriteToLog(rtr.Message);
            }
        }

     
        private static void WriteToLog(string msg)
        {
            try
            {
                // Appends UTF-16 text to a file in the working directory, and a logging failure is
                // swallowed.
                using (StreamWriter sw = new StreamWriter("PST_Restorer.txt", true, Encoding.Unicode))
                {
                    sw.WriteLine(msg);
                }
            }
            catch { }
        }
    }
}
