/*
 * Cocoa-bindable record for one user's row in a security-group rights list. Four properties are
 * exported for key-value coding (fullName, isAdministrator, isMember, name), and their setters
 * wrap each assignment in will-change and did-change notifications so bound views can react. ID,
 * UserEntity, UserGroupInfos and CustomSecurity are plain managed properties, with no export and
 * no change notification.
 */
using System;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager
{
    public class SecurityGroupRightInfo : NSObject
    {
        CustomSecurity _customSecurity;
        [Export("fullName")]
        public string FullName { get { return this.fullName; } set { this.WillChangeValue(nameof(this.FullName)); this.fullName = value; this.DidChangeValue(nameof(this.FullName)); } }
        string fullName;
        /// <summary>
        /// ID has no export attribute and raises no notification, so a bound view never learns that
        /// it changed.
        /// </summary>
        public string ID { get { return this.id; } set { this.id = value; } }
        string id;
        [Export("isAdministrator")]
        public bool IsAdministrator { get { return this.isAdministrator; } set { this.WillChangeValue(nameof(this.IsAdministrator)); this.isAdministrator = value; this.DidChangeValue(nameof(this.IsAdministrator)); } }
        bool isAdministrator;
        [Export("isMember")]
        public bool IsMember { get { return this.isMember; } set { this.WillChangeValue(nameof(this.IsMember)); this.isMember = value; this.DidChangeValue(nameof(this.IsMember)); } }
        bool isMember;
        public UserEntity UserEntity { get { return this.userEntity; } set { this.userEntity = value; } }
        UserEntity userEntity;
        public Guid[] UserGroupInfos { get { return this.userGroupInfos; } set { this.userGroupInfos = value; } }
        Guid[] userGroupInfos;
        /// <summary>
        /// Exported under the key "name" rather than "userName", so a binding must use "name" to
        /// reach UserName.
        /// </summary>
        [Export("name")]
        public string UserName { get { return this.userName; } set { this.WillChangeValue(nameof(this.UserName)); this.userName = value; this.DidChangeValue(nameof(this.UserName)); } }
        string userName;
        public CustomSecurity CustomSecurity { get { return this._customSecurity; } set { this._customSecurity = value; } }
    }
}
