namespace Daldevel.RemoteDesktopManager
{
	using Foundation;
	using System.CodeDom.Compiler;
	using Client;
	using ObjCRuntime;
	using AppKit;

	partial class SchemaErrorView
	{
	}
}
