using System;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DeleteRepositoryConfirmationViewController")]
	public class DeleteRepositoryConfirmationViewController : BaseViewController
	{
		private readonly ISecurityManager _securityManager;
		private readonly RepositoryEntity _repository;
		private RepositoryEntityModel[] _repositories = new RepositoryEntityModel[0];
		private RepositoryEntityModel _selectedRepository;
		private bool _moveSessions;

		public DeleteRepositoryConfirmationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DeleteRepositoryConfirmationViewController(NSCoder coder) : base(coder)
		{
		}

		public DeleteRepositoryConfirmationViewController(ISecurityManager securityManager, RepositoryEntity repository) : base(nameof(DeleteRepositoryConfirmationViewController), NSBundle.MainBundle)
		{
			_securityManager = securityManager;
			_repository = repository;
		}

		/// <summary>
		/// The other repositories, where the entries may go.
		/// </summary>
		[Export("repositories")]
		public RepositoryEntityModel[] Repositories
		{
			get { return _repositories; }
			set
			{
				WillChangeValue("repositories");
				_repositories = value ?? new RepositoryEntityModel[0];
				DidChangeValue("repositories");
			}
		}

		[Export("selectedRepository")]
		public RepositoryEntityModel SelectedRepository
		{
			get { return _selectedRepository; }
			set
			{
				WillChangeValue("selectedRepository");
				_selectedRepository = value;
				DidChangeValue("selectedRepository");
			}
		}

		/// <summary>
		/// Set when the entries are to be moved to <see cref="SelectedRepository"/> rather than deleted.
		/// </summary>
		[Export("moveSessions")]
		public bool MoveSessions
		{
			get { return _moveSessions; }
			set
			{
				WillChangeValue("moveSessions");
				_moveSessions = value;
				DidChangeValue("moveSessions");
			}
		}

		public RepositoryDeleteAction Action => MoveSessions ? RepositoryDeleteAction.MoveSessions : RepositoryDeleteAction.DeleteAllSessions;

		protected override void Initialize()
		{
			base.Initialize();

			Repositories = (_securityManager.GetAllRepositories() ?? new RepositoryEntity[0])
				.Where(r => _repository == null || r.ID != _repository.ID)
				.Select(r => new RepositoryEntityModel(r))
				.ToArray();
			SelectedRepository = Repositories.FirstOrDefault();
		}

		public override bool OnBeforeOKClick()
		{
			// Moving needs a repository to move the entries to.
			return (!MoveSessions || SelectedRepository != null) && base.OnBeforeOKClick();
		}
	}
}
