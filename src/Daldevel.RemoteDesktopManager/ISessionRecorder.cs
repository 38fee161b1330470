using CoreGraphics;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISessionRecorder
	{
		RecorderTimer Timer { get; }

		int Width { get; }

		int Height { get; }

		bool StartRecording();

		void RecordFrame(CGBitmapContext frame);

		void UpdateRecordingTime();

		void EndRecording();
	}
}
