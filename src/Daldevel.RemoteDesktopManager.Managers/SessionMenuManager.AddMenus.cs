namespace Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Collections.Generic;
using Core;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using System.Windows.Forms;
using Client;
#if XAMARIN||X_MAC
using AppKit;
#endif
using System.Text.RegularExpressions;
using ToolStripMenuItem = Client.ToolStripMenuItem;

public partial class SessionMenuManager : BaseMenuManager
{
    private void DoAddConnection(Connection connection, bool prepareAddConnection = false)
    {
        if (connection == null)
        {
            return;
        }

        var canAdd = SecurityService.CanAdd(this.Source.CurrentGroupConnection);
        if (!canAdd.Result)
        {
            DialogHelper.ShowPermissionError(canAdd);
            return;
        }

        if (ConnectionDefinitionManager.IsSessionType(connection) || connection.SharedTemplate 
            || ConnectionDefinitionManager.IsDataEntryType(connection)
            || ConnectionDefinitionManager.IsContactType(connection) 
            || ConnectionDefinitionManager.IsSessionScriptToolType(connection) 
            || ConnectionDefinitionManager.IsDocumentType(connection))
        {
            if (ActionManager.CanAddChild(this.Source))
            {
                var result = DialogHelper.RunSheetForController(new NewItemTypeSelectionViewController());
                if (result == DialogResult.OK)
                {
                    ActionManager.AddSubConnection(this.Source.CurrentConnection, connection, true);
                    return;
                }
                if (result != DialogResult.None)
                {
                    return;
                }
            }
        }

        if (prepareAddConnection)
        {
            ActionManager.PrepareAddConnection(this.Source, connection);
        }

        if (ActionManager.AddConnection(connection))
        {
            this.Source.NotifyCurrentConnectionListChanged();
        }
    }

    private void EditConnectionOverride(OverrideMode overrideMode)
    {
        if (!RegistrationService.ValidateEnterprise())
            return;

        Connection connection = this.Source.CurrentConnectionWithGroup;


        if (connection == null)
        {
            return;
        }

        ConnectionOverrideService.EditConnectionOverride(connection, overrideMode);
    }

    private string GetConnectionsContain(bool includeConnections)
    {
        Connection[] connectionList = this.Source.CurrentConnectionsWithGroups;

        int subConnectionCount = 0;
        int todoCount = 0;
        int attachmentCount = 0;
        int privateAttachmentCount = 0;

        foreach (Connection connection in connectionList)
        {
            subConnectionCount += connection.Children.Length;
        }

        List<string> result = new List<string>();

        if (includeConnections)
        {
            int connexionCount = this.Source.CurrentConnections.Length;

            if (connexionCount == 1)
            {
                result.Add(UIResources.lblOneConnection);
            }

            if (connexionCount > 1)
            {
                result.Add(string.Format(MsgResources.XConnections, connexionCount));
            }
        }

        if (subConnectionCount == 1)
        {
            result.Add(UIResources.lblOneSubConnection);
        }

        if (subConnectionCount > 1)
        {
            result.Add(string.Format(MsgResources.XSubConnections, subConnectionCount));
        }

        if (todoCount == 1)
        {
            result.Add(UIResources.lblOneOpenedTodo);
        }

        if (todoCount > 1)
        {
            result.Add(string.Format(MsgResources.XOpenedTodos, todoCount));
        }

        if (attachmentCount == 1)
        {
            result.Add(UIResources.lblOneAttachment);
        }

        if (attachmentCount > 1)
        {
            result.Add(string.Format(MsgResources.XAttachments, attachmentCount));
        }

        if (privateAttachmentCount == 1)
        {
            result.Add(UIResources.lblOnePrivateAttachment);
        }

        if (privateAttachmentCount > 1)
        {
            result.Add(string.Format(MsgResources.XPrivateAttachments, privateAttachmentCount));
        }


        if (result.Count == 0)
        {
            return string.Empty;
        }

        if (result.Count == 1)
        {
            return result[0] + ".";
        }

        if (result.Count == 2)
        {
            return result[0] + MsgResources.AndWithSpaces + result[1] + ".";
        }

        string buf = result[0];

        for (int i = 1; i < result.Count - 1; i++)
        {
            buf = buf + ", " + result[i];
        }

        buf = buf + MsgResources.AndWithSpaces + result[result.Count - 1] + ".";

        return buf;
    }

    private string GetExtendedConfirmationMessage()
    {
        Connection[] connections = this.Source.CurrentConnections;

        string confirmation;

        if (this.Source.IsGroupSelected)
        {
            confirmation = string.Format(MsgResources.DoYouReallyWantToDeleteTheGroupX, this.Source.CurrentGroup);
            string childDetail = GetConnectionsContain(true);
            if (!string.IsNullOrEmpty(childDetail))
            {
                confirmation += Environment.NewLine + Environment.NewLine + MsgResources.ThisGroupContains + childDetail;
            }
            return confirmation;
        }

        if (connections.Length == 1)
        {
            confirmation = string.Format(MsgResources.DoYouReallyWantToDeleteTheSessionX, this.Source.CurrentConnection.NameExpanded);
            string childDetail = GetConnectionsContain(false);
            if (!string.IsNullOrEmpty(childDetail))
            {
                confirmation += Environment.NewLine + Environment.NewLine + MsgResources.ThisSessionContains + childDetail;
            }
            return confirmation;
        }

        confirmation = MsgResources.DoYouReallyWantToDeleteAll_TheSelectedSessionsAndGroups;
        string detail = this.GetConnectionsContain(true);

        if (!string.IsNullOrEmpty(detail))
        {
            confirmation += Environment.NewLine + Environment.NewLine + MsgResources.YourSelectionContains + detail;
        }

        return confirmation;
    }

    private ITreeConnectionSource GetTreeViewOwner()
    {
        if (this.TreeSource != null)
        {
            return this.TreeSource;
        }

        return ((IMainForm)MainForm).TreeSource;
    }

    private bool HasSessionToolChanges(Connection[] sessionTools)
    {
        if (this.sessionToolStamp == null)
        {
            return true;
        }

        return this.sessionToolStamp != ConnectionService.CreateStamp(sessionTools);
    }

    private void InitAddMenus()
    {
        this.MnuAddEntry.SvgName = SvgNames.Add;
        this.MnuAddEntry.TemplateImage = Resources.NewTemplate;
        this.MnuAddEntry.Name = "mnuAddEntry";
        this.MnuAddEntry.Text = UIResources.mnuAddEntry;
        this.MnuAddEntry.Command = new Command { Target = this, Handler = this.MnuAddEntry_Click };

        this.MnuAddConnection.SvgName = SvgNames.Session;
        this.MnuAddConnection.Name = "mnuAddSession";
        this.MnuAddConnection.Text = UIResources.mnuAddConnection;
        this.MnuAddConnection.Command = new Command { Target = this, Handler = this.MnuAddConnection_Click };

        this.MnuAddGroup.SvgName = SvgNames.Group;
        this.MnuAddGroup.Name = "mnuAddGrop";
        this.MnuAddGroup.Text = UIResources.mnuAddGroup;
        this.MnuAddGroup.Command = new Command { Target = this, Handler = this.MnuAddGroup_Click };

        this.MnuAddCredential.SvgName = SvgNames.Credentials;
        this.MnuAddCredential.TemplateImage = Resources.NewTemplate;
        this.MnuAddCredential.Name = "mnuAddCredential";
        this.MnuAddCredential.Text = UIResources.mnuAddCredential;
        this.MnuAddCredential.Command = new Command { Target = this, Handler = this.MnuAddCredential_Click };

        this.MnuAddDocument.SvgName = SvgNames.Document;
        this.MnuAddDocument.Name = "mnuAddDocument";
        this.MnuAddDocument.Text = UIResources.mnuAddDocument;
        this.MnuAddDocument.Command = new Command { Target = this, Handler = this.MnuAddDocument_Click };

        this.MnuAddContact.SvgName = SvgNames.Contact;
        this.MnuAddContact.TemplateImage = ImageResources.Named(nameof(SvgNames.Contact));
        this.MnuAddContact.Name = "mnuAddCredential";
        this.MnuAddContact.Text = UIResources.mnuAddContact;
        this.MnuAddContact.Command = new Command { Target = this, Handler = this.MnuAddContact_Click };

        this.MnuAddAttachment.SvgName = SvgNames.Attachment;
        this.MnuAddAttachment.Name = "mnuAddAttachment";
        this.MnuAddAttachment.Text = UIResources.mnuAddAttachment;
        this.MnuAddAttachment.Command = new Command { Target = this, Handler = this.MnuAddAttachment_Click };

        this.MnuAddDataEntry.SvgName = SvgNames.Account;
        this.MnuAddDataEntry.TemplateImage = Resources.NewTemplate;
        this.MnuAddDataEntry.Name = "mnuAddCredential";
        this.MnuAddDataEntry.Text = UIResources.mnuAddDataEntry;
        this.MnuAddDataEntry.Command = new Command { Target = this, Handler = this.MnuAddDataEntry_Click };

        this.MnuAddSessionScriptTool.SvgName = SvgNames.SessionTool;
        this.MnuAddSessionScriptTool.Name = "mnuAddSessionScriptTool";
        this.MnuAddSessionScriptTool.Text = UIResources.mnuAddSessionScriptTool;
        this.MnuAddSessionScriptTool.Command = new Command { Target = this, Handler = this.MnuAddSessionScriptTool_Click };

        this.MnuAddTodo.SvgName = SvgNames.Todo;
        this.MnuAddTodo.Name = "mnuAddTodo";
        this.MnuAddTodo.Command = new Command { Target = this, Handler = this.MnuAddTodo_Click };
        this.MnuAddTodo.Text = UIResources.mnuAddTodo;

        this.MnuAddApplicationTool.SvgName = SvgNames.Tools;
        this.MnuAddApplicationTool.Name = "mnuAddApplicationTool";
        this.MnuAddApplicationTool.Text = UIResources.mnuAddSessionScriptTool;
        this.MnuAddApplicationTool.Command = new Command { Target = this, Handler = this.MnuAddApplicationTool_Click };

        this.MnuSaveAsTemplate.SvgName = SvgNames.SaveAsTemplate;
        this.MnuSaveAsTemplate.Name = "mnuSaveAsTemplate";
        this.MnuSaveAsTemplate.Text = UIResources.mnuSaveAsTemplate;
        this.MnuSaveAsTemplate.Command = new Command { Target = this, Handler = this.MnuSaveAsTemplate_Click };

        this.MnuCloneConnection.SvgName = SvgNames.Duplicate;
        this.MnuCloneConnection.Name = "mnuClone";
        this.MnuCloneConnection.Text = UIResources.mnuCloneConnection;
        this.MnuCloneConnection.Command = new Command { Target = this, Handler = this.MnuCloneConnection_Click };

        this.MnuAdd.Name = "mnuAdd";
        this.MnuAdd.Text = UIResources.mnuAdd;
        this.MnuAdd.Command = new Command { Target = this, Handler = this.emptySelector };

        this.MnuAddFromTemplate.SvgName = SvgNames.Template;
        this.MnuAddFromTemplate.Name = "mnuAddFromTemplate";
        this.MnuAddFromTemplate.Text = UIResources.mnuAddFromTemplate;
        this.MnuAddFromTemplate.Command = new Command { Target = this, Handler = this.MnuAddFromTemplate_Click };
        this.MnuAddFromTemplate.SubMenuDidNeedsUpdate += MnuAddFromTemplateOnDropDownOpening;
        this.MnuAddFromTemplate.DropDownItems.Add(new ToolStripMenuItem());

        this.MnuAddFromImport.SvgName = SvgNames.Import;
        this.MnuAddFromImport.Name = "mnuAddFromImport";
        this.MnuAddFromImport.Text = UIResources.mnuAddFromImport;
        this.MnuAddFromImport.Command = new Command { Target = this, Handler = this.MnuAddFromImport_Click };

        this.MnuAdd.DropDownItems.Add(this.MnuAddConnection);
        this.MnuAdd.DropDownItems.Add(this.MnuAddGroup);
        this.MnuAdd.DropDownItems.Add(this.SepAddData);
        this.MnuAdd.DropDownItems.Add(this.MnuAddDataEntry);
        this.MnuAdd.DropDownItems.Add(this.MnuAddCredential);
        this.MnuAdd.DropDownItems.Add(this.MnuAddContact);
        this.MnuAdd.DropDownItems.Add(this.SepAddDocument);
        this.MnuAdd.DropDownItems.Add(this.MnuAddDocument);
        this.MnuAdd.DropDownItems.Add(this.MnuAddAttachment);
        this.MnuAdd.DropDownItems.Add(this.MnuAddTodo);
        this.MnuAdd.DropDownItems.Add(this.MnuAddServerLog);
        this.MnuAdd.DropDownItems.Add(this.SepAddItemTools);
        this.MnuAdd.DropDownItems.Add(this.MnuAddSessionScriptTool);
        this.MnuAdd.DropDownItems.Add(this.SepAddImport);
        this.MnuAdd.DropDownItems.Add(this.SepAddItemTemplates);
        this.MnuAdd.DropDownItems.Add(this.MnuAddFromTemplate);
        this.MnuAdd.DropDownItems.Add(this.MnuSaveAsTemplate);
    }

    private void InitClipboardMenus()
    {
        this.MnuRunTypingMacro.SvgName = SvgNames.ExecuteMacro;
        this.MnuRunTypingMacro.Name = "mnuRunTypingMacro";
        this.MnuRunTypingMacro.Text = UIResources.mnuRunTypingMacro;
        this.MnuRunTypingMacro.TextRibbon = UIResources.butExecute;
        this.MnuRunTypingMacro.Command = new Command { Target = this, Handler = this.MnuRunTypingMacro_Click };

        this.MnuClipboard.Name = "mnuClipboard";
        this.MnuClipboard.Text = UIResources.mnuClipboard;
        this.MnuClipboard.Command = new Command { Target = this, Handler = this.emptySelector };

        this.MnuClipboardHost.SvgName = SvgNames.CopyHost;
        this.MnuClipboardHost.Name = "mnuClipboardHost";
        this.MnuClipboardHost.Text = UIResources.mnuClipboardHost;
        this.MnuClipboardHost.Command = new Command { Target = this, Handler = this.MnuClipboardHost_Click };

        this.MnuClipboardConnectionString.SvgName = SvgNames.CopyConnectionString;
        this.MnuClipboardConnectionString.Name = "mnuClipboardConnectionString";
        this.MnuClipboardConnectionString.Text = UIResources.mnuClipboardConnectionString;
        this.MnuClipboardConnectionString.Command = new Command { Target = this, Handler = this.MnuClipboardConnectionString_Click };

        this.MnuClipboardUrl.SvgName = SvgNames.CopyUrl;
        this.MnuClipboardUrl.Name = "mnuClipboardUrl";
        this.MnuClipboardUrl.Text = UIResources.mnuClipboardUrl;
        this.MnuClipboardUrl.Command = new Command { Target = this, Handler = this.MnuClipboardUrl_Click };

        this.MnuClipboardCopy.SvgName = SvgNames.Copy;
        this.MnuClipboardCopy.Name = "mnuClipboardCopy";
        this.MnuClipboardCopy.Text = UIResources.mnuClipboardCopy;
        this.MnuClipboardCopy.Command = new Command { Target = this, Handler = this.MnuClipboardCopy_Click };

        this.MnuClipboardPaste.SvgName = SvgNames.Paste;
        this.MnuClipboardPaste.Name = "mnuClipboardPaste";
        this.MnuClipboardPaste.Text = UIResources.mnuClipboardPaste;
        this.MnuClipboardPaste.Command = new Command { Target = this, Handler = this.MnuClipboardPaste_Click };

        this.MnuClipboardDomain.SvgName = SvgNames.CopyDomain;
        this.MnuClipboardDomain.TemplateImage = Resources.CopyDomainTemplate;
        this.MnuClipboardDomain.Name = "mnuClipboardDomain";
        this.MnuClipboardDomain.Text = UIResources.mnuClipboardDomain;
        this.MnuClipboardDomain.Command = new Command { Target = this, Handler = this.MnuClipboardDomain_Click };

        this.MnuClipboardUserNameAndPassword.SvgName = SvgNames.CopyUserNamePassword;
        this.MnuClipboardUserNameAndPassword.Name = "mnuClipboardUserNameAndPassword";
        this.MnuClipboardUserNameAndPassword.Text = UIResources.mnuClipboardUserNameAndPassword;
        this.MnuClipboardUserNameAndPassword.Command = new Command { Target = this, Handler = this.MnuClipboardUserNameAndPassword_Click };

        this.MnuClipboardUserName.SvgName = SvgNames.CopyUserName;
        this.MnuClipboardUserName.TemplateImage = Resources.CopyUserNameTemplate;
        this.MnuClipboardUserName.Name = "mnuClipboardUserName";
        this.MnuClipboardUserName.Text = UIResources.mnuClipboardUserName;
        this.MnuClipboardUserName.Command = new Command { Target = this, Handler = this.MnuClipboardUserName_Click };

        this.MnuClipboardPassword.SvgName = SvgNames.CopyPassword;
        this.MnuClipboardPassword.TemplateImage = Resources.CopyPasswordTemplate;
        this.MnuClipboardPassword.Name = "mnuClipboardPassword";
        this.MnuClipboardPassword.Text = UIResources.mnuClipboardPassword;
        this.MnuClipboardPassword.Command = new Command { Target = this, Handler = this.MnuClipboardPassword_Click };

        this.MnuClipboardCustom1.Visible = false;
        this.MnuClipboardCustom1.Command = new Command { Target = this, Handler = this.MnuClipboardCustom_Click };

        this.MnuClipboardCustom2.Visible = false;
        this.MnuClipboardCustom2.Command = new Command { Target = this, Handler = this.MnuClipboardCustom_Click };

        this.MnuClipboardCustom3.Visible = false;
        this.MnuClipboardCustom3.Command = new Command { Target = this, Handler = this.MnuClipboardCustom_Click };

        this.MnuClipboard.DropDownItems.AddRange(new[] {
            this.MnuClipboardHost,
            this.MnuClipboardConnectionString,
            this.MnuClipboardUrl,
            this.SepClipboardCredentials,
            this.MnuClipboardUserName,
            this.MnuClipboardPassword,
            this.MnuClipboardDomain,
            this.SepClipboardCustom,
            this.MnuClipboardCustom1,
            this.MnuClipboardCustom2,
            this.MnuClipboardCustom3,
            this.SepClipboardCopyEntry,
            this.MnuClipboardCopy,
            this.MnuClipboardPaste,
        });
    }
}
