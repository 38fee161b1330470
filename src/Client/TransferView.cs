using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client
{
	[Register("TransferView")]
	public class TransferView : NSView
	{
		private readonly List<Transfer> _transfers = new List<Transfer>();

		public TransferView()
		{
		}

		public TransferView(CGRect frame)
			: base(frame)
		{
		}

		public TransferView(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public TransferView(NSCoder coder)
			: base(coder)
		{
		}

		/// <summary>The user asked to abort the transfer.</summary>
		public event Action<Transfer> OnAbort;

		/// <summary>The transfers, the newest first.</summary>
		public Transfer[] Transfers => _transfers.ToArray();

		public Transfer AddTransfer(nint id, string source, string target, bool download)
		{
			return AddTransfer(id, source, target, download, null);
		}

		public Transfer AddTransfer(nint id, string source, string target, bool download, string status)
		{
			var transfer = new Transfer(this, id, source, target, download, status);
			_transfers.Insert(0, transfer);
			return transfer;
		}

		/// <summary>Aborts the transfer (as its Abort button does).</summary>
		public void Abort(Transfer transfer)
		{
			if (transfer == null || transfer.IsCompleted)
			{
				return;
			}

			OnAbort?.Invoke(transfer);
			transfer.Complete(Transfer.CompletionStatus.Cancelled);
		}

		public class Transfer : NSObject
		{
			public enum CompletionStatus
			{
				Success,
				Error,
				Cancelled,
			}

			private readonly TransferView _owner;
			private ulong _progress;
			private ulong _size;
			private string _status;

			internal Transfer(TransferView owner, nint id, string source, string target, bool download, string status)
			{
				_owner = owner;
				ID = id;
				Source = source;
				Target = target;
				Download = download;
				_status = status;
			}

			public nint ID { get; }

			[Export("source")]
			public string Source { get; }

			[Export("target")]
			public string Target { get; }

			[Export("download")]
			public bool Download { get; }

			[Export("status")]
			public string Status
			{
				get { return _status; }
				private set
				{
					WillChangeValue("status");
					_status = value;
					DidChangeValue("status");
				}
			}

			public bool IsCompleted { get; private set; }

			public CompletionStatus? Result { get; private set; }

			[Export("progress")]
			public ulong Progress
			{
				get { return _progress; }
				set
				{
					WillChangeValue("progress");
					_progress = value;
					DidChangeValue("progress");
				}
			}

			[Export("size")]
			public ulong Size
			{
				get { return _size; }
				set
				{
					WillChangeValue("size");
					_size = value;
					DidChangeValue("size");
				}
			}

			public void Complete(CompletionStatus status)
			{
				if (IsCompleted)
				{
					return;
				}

				IsCompleted = true;
				Result = status;
				if (status == CompletionStatus.Success && _size > 0)
				{
					Progress = _size;
				}

				Status = status.ToString();
			}

			public void Abort()
			{
				_owner.Abort(this);
			}
		}
	}
}
