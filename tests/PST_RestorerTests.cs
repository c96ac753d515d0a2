/*
 * Tests PST_Restorer end to end: each test builds a backup tree of data and sync files in a fresh
 * temporary directory, runs RestorePST, then reopens Recovered.pst through the Redemption classes
 * and compares a compact text form of its folder tree. The constructor makes that directory
 * current, so the restorer's output and its PST_Restorer.txt log land there, and Dispose switches
 * back before deleting it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PST_RestorerLogic;
using Redemption;
using Xunit;

public class PST_RestorerTests : IDisposable
{
    string work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    string previous = Directory.GetCurrentDirectory();

    public PST_RestorerTests()
    {
        Directory.CreateDirectory(work);
        // The restorer writes Recovered.pst and its log relative to the current directory, so this
        // keeps every test's output apart.
        Directory.SetCurrentDirectory(work);
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(previous);
        Directory.Delete(work, true);
    }

    // A backup folder: its data file holds the items, its sync file (unless left out) its name.
    static string MakeFolder(string parent, string name, bool withSync, params string[] items)
    {
        string dir = Path.Combine(parent, name);
        Directory.CreateDirectory(dir);
        // For name "Inbox" with items "Hello" and "Plan" this writes Inbox.DK_ExchData holding two
        // item elements with that text.
        new XElement("folder", items.Select(i => new XElement("item", i))).Save(Path.Combine(dir, name + ".DK_ExchData"));
        if (withSync)
            File.WriteAllText(Path.Combine(dir, name + ".DK_ExchSyncData"), @"<FolderData><DataFullName>C:\Backup\" + name + ".DK_ExchSyncData</DataFullName></FolderData>");
        return dir;
    }

    // The folder tree of Recovered.pst, opened through the stand-in, as (items,Folder(...)).
    static string Describe(RDOFolder folder)
    {
        List<string> parts = new List<string>();
        // Items are listed before subfolders and both are indexed from 1, so the nested Work tree
        // prints as Inbox(Hello,Invoice 42,Work(Plan)).
        for (int i = 1; i <= folder.Items.Count; i++)
            parts.Add(folder.Items[i].Subject);
        for (int i = 1; i <= folder.Folders.Count; i++)
            parts.Add(folder.Folders[i].Name + Describe(folder.Folders[i]));
        return "(" + string.Join(",", parts) + ")";
    }

    static string Recovered()
    {
        // If no Recovered.pst exists, the root is an empty folder and this returns "()".
        return Describe(new RDOSession().Stores.AddPSTStore("Recovered.pst", null, null).IPMRootFolder);
    }

    [Fact]
    public void RestorePST_RebuildsTheFolderTreeOnEachRun()
    {
        string top = Path.Combine(work, "backup");
        MakeFolder(MakeFolder(top, "Inbox", true, "Hello", "Invoice 42"), "Work", true, "Plan");

        new PST_Restorer(top, false).RestorePST();
        // The second run must leave one copy of each item, not two.
        new PST_Restorer(top, false).RestorePST();

        Assert.Equal("(Inbox(Hello,Invoice 42,Work(Plan)))", Recovered());
        Assert.False(File.Exists("PST_Restorer.txt"));
    }

    [Fact]
    public void RestorePST_LogsAFolderWithoutSyncFileAndAttachesItsSubfolderAbove()
    {
        string top = Path.Combine(work, "backup");
        string broken = MakeFolder(MakeFolder(top, "Inbox", true, "Hello"), "Broken", false, "Lost");
        MakeFolder(broken, "Sub", true, "Plan");

        new PST_Restorer(top, false).RestorePST();

        // The folder without a sync file is left out along with its item "Lost", while its
        // subfolder Sub still appears, one level up under Inbox.
        Assert.Equal("(Inbox(Hello,Sub(Plan)))", Recovered());
        Assert.StartsWith("Error Restoring a pst : " + Path.Combine(broken, "Broken.DK_ExchData") + Environment.NewLine, File.ReadAllText("PST_Restorer.txt"));
    }

    [Fact]
    public void StringToUniqueInt64_GivesAFixedValueAndZeroForEmptyText()
    {
        Assert.Equal(-6865040008011940153, new Global_Utils().StringToUniqueInt64("Hello"));
        Assert.Equal(0, new Global_Utils().StringToUniqueInt64(""));
    }
}
