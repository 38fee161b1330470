using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface IFormConnectionContainer : IForm
	{
		Connection Connection { get; }

		IEmbeddedView EmbeddedView { get; }

		IImage Image { get; set; }

		bool IsConnected { get; }

		bool IsProcessing { get; set; }

		bool IsRecording { get; set; }

		bool ReadOnly { get; set; }

		string StandardTitle { get; set; }

		string CustomTitle { get; set; }

		string Text { get; }

		OpenConnectionMode OpenConnectionMode { get; }
	}

	/// <summary>
	/// A tab container shown in the main window or in an undocked window.
	/// </summary>
	public interface IEmbeddedContainerView : IFormConnectionContainer, IEmbeddedConnectionConnected
	{
		new Connection Connection { get; }

		new bool IsConnected { get; }

		new OpenConnectionMode OpenConnectionMode { get; }

		bool IsEmbeddedConnection { get; }

		UndockedContainerWindowController UndockedWindow { get; }
	}
}
