/*
 * Bridges the app's RDP view to an RDP client reached through a remote proxy. Outgoing calls for
 * settings, key masks, keyboard and mouse input, and start or stop go through the lazily created
 * FreeRDPClientWrapper. Each call turns an NSException out-parameter into a thrown RdpIpcException
 * and runs through ExecuteSynchronous. Incoming calls arrive through exported Objective-C
 * callbacks. Pixel data is mapped read-only from shared memory into PixelBuffer, and resize,
 * update, cursor and frame-size changes are raised as events on the main thread. Credential and
 * certificate requests are handed to the Delegate, which must be a SandboxedFreeRDPClient.
 */
using System;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using Daldevel.FreeRDP;
using Daldevel.RemoteDesktopManager;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Mono.Unix.Native;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// PixelBuffer and _pixelLength must stay paired, because munmap is called with the length the
	/// current mapping was created with.
	/// </summary>
	internal class RdpController : SandboxedController
	{
		/// <summary>
		/// Created only when the dedicated-thread flag is set. Its scheduler has a concurrency
		/// level of 1, so queued remote requests run one at a time in submission order and never
		/// overlap.
		/// </summary>
		private readonly TaskFactory _taskFactory;
		/// <summary>
		/// Byte length of the current PixelBuffer mapping. PixelDataAvailable overwrites it only
		/// after unmapping the old region, and Dispose reuses it for the final munmap.
		/// </summary>
		private int _pixelLength;
		/// <summary>
		/// Chooses between inline execution and the single-threaded task queue in both
		/// ExecuteSynchronous overloads.
		/// </summary>
		private bool _useDedicatedThread;
		/// <summary>
		/// Backing field for RdpWrapper; it stays null until the first remote call.
		/// </summary>
		private FreeRDPClientWrapper _rdpWrapper;

		public RdpController()
		{
			PixelBuffer = IntPtr.Zero;
			if (_useDedicatedThread)
			{
				_taskFactory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(1));
			}
		}

		/// <summary>
		/// All four events are raised from the exported callbacks further down, and every one is
		/// dispatched through InvokeOnMainThread, so subscribers can touch AppKit objects directly.
		/// </summary>
		internal event CursorUpdatedEventHandler CursorUpdated;
		internal event DesktopUpdatedEventHandler DesktopUpdated;
		internal event DesktopSizeChangedEventHandler DesktopSizeChanged;
		internal event DesktopReceivedEventHandler DesktopReceived;

		/// <summary>
		/// This key-mask property and the ones below read and write the remote client's modifier
		/// mapping. Every get and set is a blocking round trip through ExecuteSynchronous.
		/// </summary>
		internal NSEventModifierMask AlternateKeyMask
		{
			get
			{
				return ExecuteSynchronous(() =>
				{
					NSException exception;
					// The wrapper reports failure through an out-parameter instead of throwing, so
					// the code checks it and rethrows. Throwing inside the lambda lets the error
					// reach the property's caller; on the task path Task.Wait wraps it in an
					// AggregateException.
					var result = RdpWrapper.GetAlternateKeyMask(out exception);
                    if (exception != null)
                    {
                        throw new RdpIpcException(exception);
                    }

                    return result;
                });
			}
			set
			{
				ExecuteSynchronous(() =>
				{
                    NSException exception;
                    RdpWrapper.SetAlternateKeyMask(value, out exception);
                    if (exception != null)
                    {
                        throw new RdpIpcException(exception);
                    }
                });
            }
		}

		internal NSEventModifierMask CommandKeyMask
		{
			get
			{
				return ExecuteSynchronous(() =>
				{
                    NSException exception;
                    var result = RdpWrapper.GetCommandKeyMask(out exception);
                    if (exception != null)
                    {
                        throw new RdpIpcException(exception);
                    }

                    return result;
                });
			}
			set
			{
				ExecuteSynchronous(() =>
				{
					NSException exception;
					RdpWrapper.SetCommandKeyMask(value, out exception);
					if (exception != null)
					{
						throw new RdpIpcException(exception);
					}

				});
			}
		}

		/// <summary>
		/// Maps the remote boolean to a short: connected gives 1, not connected gives 0.
		/// </summary>
		internal short ConnectionStatus
		{
			get
			{
				return ExecuteSynchronous(() =>
				{
                    NSException exception;
                    var result = (short)(RdpWrapper.GetIsConnected(out exception) ? 1 : 0);
                    if (exception != null)
                    {
                        throw new RdpIpcException(exception);
                    }

                    return result;
                });
			}
		}

		internal NSEventModifierMask ControlKeyMask
		{
			get
			{
				return ExecuteSynchronous(() =>
				{
                    NSException exception;
                    var result = RdpWrapper.GetControlKeyMask(out exception);
                    if (exception != null)
                    {
                        throw new RdpIpcException(exception);
                    }

                    return result;
                });
			}
			set
			{
				ExecuteSynchronous(() =>
				{
					NSException exception;
					RdpWrapper.SetControlKeyMask(value, out exception);
					if (exception != null)
					{
						throw new RdpIpcException(exception);
					}

				});
			}
		}

		internal bool InvertHungarianCharacter
		{
			get
			{
				return ExecuteSynchronous(() =>
				{
                    NSException exception;
                    var result = RdpWrapper.GetInvertHungarianCharacter(out exception);
                    if (exception != null)
                    {
                        throw new RdpIpcException(exception);
                    }

                    return result;
                });
			}
			set
			{
				ExecuteSynchronous(() =>
				{
					NSException exception;
					RdpWrapper.SetInvertHungarianCharacter(value, out exception);
					if (exception != null)
					{
						throw new RdpIpcException(exception);
					}

				});
			}
		}

		/// <summary>
		/// Shortcut mappings travel as an array of NSDictionary values, passed through in both
		/// directions without their keys being inspected here.
		/// </summary>
		internal NSDictionary[] MappedShortcuts
		{
			get
			{
                return ExecuteSynchronous(() =>
                {
                    NSException exception;
                    var result = RdpWrapper.GetMappedShortcuts(out exception);
                    if (exception != null)
                    {
                        throw new RdpIpcException(exception);
                    }

                    return result;
                });
			}
			set
			{
				ExecuteSynchronous(() =>
				{
					NSException exception;
					RdpWrapper.SetMappedShortcuts(value, out exception);
					if (exception != null)
					{
						throw new RdpIpcException(exception);
					}
                });
            }
		}

		/// <summary>
		/// Address of the read-only shared-memory view of the remote desktop's pixels, or
		/// IntPtr.Zero when nothing is mapped or the last mapping attempt failed. Its valid size is
		/// the length last passed to PixelDataAvailable.
		/// </summary>
		internal IntPtr PixelBuffer { get; private set; }

		internal NSEventModifierMask ShiftKeyMask
		{
			get
			{
                return ExecuteSynchronous(() =>
                {
                    NSException exception;
                    var result = RdpWrapper.GetShiftKeyMask(out exception);
                    if (exception != null)
                    {
                        throw new RdpIpcException(exception);
                    }

                    return result;
                });
			}
			set
			{
                ExecuteSynchronous(() =>
                {
                    NSException exception;
                    RdpWrapper.SetShiftKeyMask(value, out exception);
                    if (exception != null)
                    {
                        throw new RdpIpcException(exception);
                    }
                });
            }
		}
	
		/// <summary>
		/// Upper bound on how long the task path of ExecuteSynchronous waits for one remote
		/// request; the inline path ignores it.
		/// </summary>
		internal override TimeSpan SandboxRequestTimeout
		{
			get { return TimeSpan.FromSeconds(5); }
		}

		protected override string RdpIpcServiceName => DvlsXpc.RdpIpcServiceName;

		/// <summary>
		/// The wrapper is built from RemoteProxy on first access and then cached. It stays bound to
		/// whatever proxy the base class held at that moment.
		/// </summary>
		private FreeRDPClientWrapper RdpWrapper
		{
			get
			{
				if (_rdpWrapper == null)
				{
					_rdpWrapper = new FreeRDPClientWrapper(RemoteProxy);
				}

				return _rdpWrapper;
			}
		}

		/// <summary>
		/// Exposed to the Objective-C runtime as serverCredential. It holds the credential produced
		/// by the most recent credential callback.
		/// </summary>
		[Export("serverCredential")]
		private ServerCredential ServerCredential { get; set; }

	    /// <summary>
	    /// Only the overload taking an application path is supported; this parameterless form
	    /// always throws.
	    /// </summary>
	    protected override void ConfigureWithApp()
	    {
	        throw new NotSupportedException();
	    }
		/// <summary>
		/// Configures the base controller for the given app path, with MRDPViewController as the
		/// type argument.
		/// </summary>
		protected override void ConfigureWithApp(string appPath)
		{
			base.ConfigureWithApp<MRDPViewController>(appPath);
		}

		/// <summary>
		/// Unmaps the pixel region using the stored length when managed disposal is requested. The
		/// base Dispose runs in every case afterwards.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (PixelBuffer != IntPtr.Zero)
				{
					Syscall.munmap(PixelBuffer, (ulong)_pixelLength);
				}
			}

			base.Dispose(disposing);
		}

		public string GetErrorInfo(int code)
		{
		    return ExecuteSynchronous(() =>
		    {
		        NSException exception;
		        var result = RdpWrapper.GetErrorInfo(code, out exception);
		        if (exception != null)
		        {
		            throw new RdpIpcException(exception);
		        }

		        return result;
		    });
		}

		/// <summary>
		/// Wraps the path and display name in a ServerDrive and sends it in one blocking call.
		/// </summary>
		internal void AddServerDrive(string path, string name)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
				RdpWrapper.AddServerDrive(new ServerDrive(path, name), out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
			});
		}

		internal void ApplicationResignActive()
		{
		    ExecuteSynchronous(() =>
		    {
                NSException exception;
                RdpWrapper.ApplicationResignActive(out exception);
                if (exception != null)
                {
                    throw new RdpIpcException(exception);
                }
            });
		}
        internal void Configure()
		{
		    ExecuteSynchronous(() =>
		    {
                NSException exception;
                RdpWrapper.Configure(out exception);
                if (exception != null)
                {
                    throw new RdpIpcException(exception);
                }
            });
		}

		/// <summary>
		/// Only KeyDown, KeyUp and FlagsChanged are forwarded; any other event type falls through
		/// the switch and is dropped without error. FlagsChanged carries modifier-only changes,
		/// which AppKit reports separately from key down and key up.
		/// </summary>
		internal void ForwardKeyEvent(NSEvent theEvent)
		{
			switch (theEvent.Type)
			{
				case NSEventType.KeyDown:
					ExecuteSynchronous(() =>
					{
						NSException exception;
						RdpWrapper.KeyDown(theEvent, out exception);
						if (exception != null)
						{
							throw new RdpIpcException(exception);
						}
					});
					break;
				case NSEventType.KeyUp:
					ExecuteSynchronous(() =>
					{
						NSException exception;
						RdpWrapper.KeyUp(theEvent, out exception);
						if (exception != null)
						{
							throw new RdpIpcException(exception);
						}
					});
					break;
				case NSEventType.FlagsChanged:
					ExecuteSynchronous(() =>
					{
						NSException exception;
						RdpWrapper.FlagsChanged(theEvent, out exception);
						if (exception != null)
						{
							throw new RdpIpcException(exception);
						}
					});
					break;
			}
		}

		internal void SendAppSwitch()
		{
		    ExecuteSynchronous(() =>
		    {
                NSException exception;
                RdpWrapper.SendAppSwitch(out exception);
                if (exception != null)
                {
                    throw new RdpIpcException(exception);
                }
            });
		}

		internal void SendCtrlAltDelete()
		{
		    ExecuteSynchronous(() =>
		    {
                NSException exception;
                RdpWrapper.SendCtrlAltDelete(out exception);
                if (exception != null)
                {
                    throw new RdpIpcException(exception);
                }
            });
		}

		internal void SendStart()
		{
		    ExecuteSynchronous(() =>
		    {
                NSException exception;
                RdpWrapper.SendStart(out exception);
                if (exception != null)
                {
                    throw new RdpIpcException(exception);
                }
            });
		}

		internal void Start()
		{
		    ExecuteSynchronous(() =>
		    {
                NSException exception;
                RdpWrapper.Start(out exception);
                if (exception != null)
                {
                    throw new RdpIpcException(exception);
                }
            });
		}

		internal void Stop()
		{
		    ExecuteSynchronous(() =>
		    {
                NSException exception;
                RdpWrapper.Stop(out exception);
                if (exception != null)
                {
                    throw new RdpIpcException(exception);
                }
            });
		}

		/// <summary>
		/// Remaps the pixel buffer for the new length first, then notifies subscribers on the main
		/// thread, so a DesktopReceived handler sees the new PixelBuffer. The event fires whether
		/// or not the mapping succeeded, so handlers should check PixelBuffer against IntPtr.Zero.
		/// </summary>
		[Export("desktopResized:")]
		void DesktopResized(int w)
		{
			bool result = PixelDataAvailable(w);

            // Copying the delegate to a local stops a concurrent unsubscribe from nulling it
            // between the null check and the call.
            var handler = DesktopReceived;
            if (handler != null)
            {
                // Make sure it will run on the main thread
                InvokeOnMainThread(() => handler.Invoke(this, EventArgs.Empty));
            }
        }

		/// <summary>
		/// Runs a remote request either inline on the calling thread or on the single-concurrency
		/// task queue. On the queued path, a request that does not finish within
		/// SandboxRequestTimeout is logged and abandoned. The method then returns without error
		/// while the task may still be running.
		/// </summary>
		private void ExecuteSynchronous(Action action)
		{
			if (_useDedicatedThread)
			{
				if (!_taskFactory.StartNew(action).Wait(SandboxRequestTimeout))
				{
					Kernel.LogService.LogDebug("Sandbox request timed out", DebugLevel.Low);
					return;
				}
			}
			else
			{
				action.Invoke();
			}
		}

		/// <summary>
		/// Value-returning form of the same dispatch. On the inline path, exceptions thrown inside
		/// func reach the caller unchanged.
		/// </summary>
		private T ExecuteSynchronous<T>(Func<T> func)
		{
			if (_useDedicatedThread)
			{
				Task<T> task = _taskFactory.StartNew(func);
				if (!task.Wait(SandboxRequestTimeout))
				{
					Kernel.LogService.LogDebug("Sandbox request timed out", DebugLevel.Low);
				}

				return task.Result;
			}

			return func.Invoke();
		}

		/// <summary>
		/// Packs the event into a positional NSArray of event type as an int, X, Y and scroll, in
		/// that order. For example, a LeftMouseDown at (10, 20) becomes [(int)LeftMouseDown, 10,
		/// 20, scroll].
		/// </summary>
		internal void ForwardMouseEvent(NSEventType eventType, CGPoint point, NSNumber scroll = null)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
                object[] data = {
                    NSNumber.FromInt32((int)eventType),
                    NSNumber.FromNFloat(point.X),
                    NSNumber.FromNFloat(point.Y),
                    scroll
                };
			    NSArray nsArray = NSArray.FromObjects(data);
				RdpWrapper.ForwardMouseEvent(nsArray, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
			});
		}

        /// <summary>
        /// Settings are addressed by a numeric id, which each typed getter and setter passes
        /// through unchanged.
        /// </summary>
        internal bool GetBooleanSetting(int id)
		{
			return ExecuteSynchronous(() =>
			{
				NSException exception;
				var result = RdpWrapper.GetBooleanSetting(id, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}

				return result;
			});
		}

        /// <summary>
        /// Despite its name, this returns an unsigned value, unlike GetIntegerSetting, which
        /// returns a signed int.
        /// </summary>
        internal uint GetInt32Setting(int id)
		{
			return ExecuteSynchronous(() =>
			{
				NSException exception;
				var result = RdpWrapper.GetInt32Setting(id, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}

				return result;
			});
		}

		internal int GetIntegerSetting(int id)
		{
			return ExecuteSynchronous(() =>
			{
				NSException exception;
				var result = RdpWrapper.GetIntegerSetting(id, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}

				return result;
			});
		}

		internal string GetStringSetting(int id)
		{
			return ExecuteSynchronous(() =>
			{
				NSException exception;
				var result = RdpWrapper.GetStringSetting(id, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}

				return result;
			});
		}

		/// <summary>
		/// The app name, log directory and level string are sent as given, with no checks here.
		/// </summary>
		internal void InitLogging(string appName, string rdpDir, string errorLogLevel)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
                RdpWrapper.InitLogging(appName, rdpDir, errorLogLevel, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
            });
		}

		/// <summary>
		/// Replaces the current mapping. The old region is unmapped before _pixelLength is
		/// overwritten, because munmap needs the size the region was mapped with. The shared-memory
		/// object is then opened by name and mapped read-only with MAP_SHARED, so pixels written by
		/// the other side show through without copying. Returns false, with PixelBuffer at
		/// IntPtr.Zero, if opening or mapping fails.
		/// </summary>
		[Export("pixelDataAvailable:")]
	        bool PixelDataAvailable(int dataLength)
		{
			if (PixelBuffer != IntPtr.Zero)
			{
				Syscall.munmap(PixelBuffer, (ulong)_pixelLength);
			}
			_pixelLength = dataLength;
			PixelBuffer = IntPtr.Zero;
			const string MappedFileName = "eu.daldevel.Wayk.shared";
			// The object name is the fixed prefix plus SharedMemorySuffix. Both sides must build
			// the same name to reach the same memory.
			int fd = OpenSharedMemory(MappedFileName + SharedMemorySuffix, 0);
			if (fd >= 0)
			{
				bool isException = false;
				// Maps dataLength bytes from offset 0. A POSIX mapping stays valid after its
				// descriptor is closed, so the descriptor is not kept.
				PixelBuffer = Syscall.mmap(IntPtr.Zero, (ulong)dataLength, MmapProts.PROT_READ, MmapFlags.MAP_SHARED, fd, 0);
				// mmap signals failure with MAP_FAILED, which is -1 as a pointer. Zero is also
				// treated as failure, so PixelBuffer never holds either value as a live mapping.
				if (PixelBuffer == IntPtr.Zero || PixelBuffer == new IntPtr(-1))
				{
					Errno errno = Stdlib.GetLastError();
					PixelBuffer = IntPtr.Zero;
					Kernel.LogService.LogError($"Exception while mapping memory: {errno}");
					isException = true;
				}

				// The descriptor is closed on both the success and the failure path of mmap.
				int result = Syscall.close(fd);
				if (isException)
				{
					return false;
				}
			}
			else
			{
				Errno errno = Stdlib.GetLastError();
				Kernel.LogService.LogError($"Exception while opening shared memory: {errno}");
				return false;
			}

			return true;
		}
	        
		/// <summary>
		/// The rect is unpacked before the thread hop, so the main-thread closure captures a plain
		/// CGRect rather than the NSValue.
		/// </summary>
		[Export("pixelDataUpdated:")]
		void PixelDataUpdated(NSValue rectValue)
		{
			DesktopUpdatedEventHandler invokeOnMainThread = DesktopUpdated;
			if (invokeOnMainThread != null)
			{
				var updatedRect = rectValue.CGRectValue;
				InvokeOnMainThread(() =>
				{
					invokeOnMainThread.Invoke(this, new RectEventArgs(updatedRect));
				});
			}
		}

		/// <summary>
		/// Arrives as host, username, password, domain, but ServerCredential takes host, domain,
		/// username, password, hence the reordering. For example, ("srv", "user1", "pw", "CORP")
		/// becomes ServerCredential("srv", "CORP", "user1", "pw"). The delegate may replace the
		/// value through ref, and the result is stored in ServerCredential whether or not wasSet is
		/// true. Any delegate other than a SandboxedFreeRDPClient throws.
		/// </summary>
		[Export("provideGatewayServerCredentials:username:password:domain:")]
		bool ProvideGatewayServerCredentials(string host, string username, string password, string domain)
		{
		    var process = Delegate as SandboxedFreeRDPClient;
		    if (process != null)
		    {
                var serverCredential = new ServerCredential(host, domain, username, password);
		        bool wasSet = process.ProvideGatewayServerCredentials(ref serverCredential);
                ServerCredential = serverCredential;
		        return wasSet;
		    }
		    else
		    {
                throw new Exception("Unexpected state");
            }
		}

		/// <summary>
		/// Same flow as the gateway variant, routed to the delegate's ProvideServerCredentials
		/// instead.
		/// </summary>
		[Export("provideServerCredentials:username:password:domain:")]
		bool ProvideServerCredentials(string host, string username, string password, string domain)
		{
		    var process = Delegate as SandboxedFreeRDPClient;
		    if (process != null)
		    {
		        var serverCredential = new ServerCredential(host, domain, username, password);
                bool wasSet = process.ProvideServerCredentials(ref serverCredential);
                ServerCredential = serverCredential;
                return wasSet;

            }
		    else
		    {
		        throw new Exception("Unexpected state");
		    }
		}

		/// <summary>
		/// Builds the cursor inside the main-thread block, where AppKit objects are created. A null
		/// image buffer leaves the arrow cursor in place, and the hotspot is then not read.
		/// </summary>
		[Export("cursorUpdated:hotspot:")]
		void CursorUpdatedMethod(NSData imageBuffer, NSValue hotspotPoint)
		{
            InvokeOnMainThread(() =>
            {
                var cur = NSCursor.ArrowCursor;
                if (imageBuffer != null)
                {
                    var hp = hotspotPoint.CGPointValue;
                    using (var img = new NSImage(imageBuffer))
                    {
                        cur = new NSCursor(img, hp);
                    }
                }

                var cursorUpdatedEvent = CursorUpdated;
                if (cursorUpdatedEvent != null)
                {
                    cursorUpdatedEvent.Invoke(this, new CursorEventArgs(cur));
                }
		    });
		}

		/// <summary>
		/// Passes the new frame size to subscribers on the main thread; nothing is queued when no
		/// handler is attached.
		/// </summary>
		[Export("setFrameSize:")]
		void SetFrameSize(CGSize newSize)
		{
			if (DesktopSizeChanged != null)
			{
				InvokeOnMainThread(() => DesktopSizeChanged.Invoke(this, new SizeEventArgs(newSize)));
			}
		}

		/// <summary>
		/// Hands the subject, issuer and fingerprint to the delegate for a decision. Without a
		/// SandboxedFreeRDPClient delegate, this throws.
		/// </summary>
		[Export("validateCertificate:issuer:fingerprint:")]
		bool ValidateCertificate(string subject, string issuer, string fingerprint)
		{
			var process = Delegate as SandboxedFreeRDPClient;
			if (process != null)
			{
				return process.ValidateCertificate(new ServerCertificate(subject, issuer, fingerprint));
			}

			throw new Exception("Unexpected state");
		}

		/// <summary>
		/// Unlike ValidateCertificate, a missing or wrong-typed delegate does not throw here: the
		/// failure is logged silently and the certificate is rejected by returning false.
		/// </summary>
		[Export("validateX509Certificate:hostname:port:")]
		bool ValidateX509Certificate(NSData data, string host, int port)
		{
			var process = Delegate as SandboxedFreeRDPClient;
			if (process != null)
			{
				return process.ValidateX509Certificate(new X509Certificate(data, host, port));
			}

			Kernel.LogService.LogSilentError("Unable to validate the X509 certificate");
			return false;
		}

		internal void SetBooleanSetting(int id, bool value)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
				var result = RdpWrapper.SetBooleanSetting(id, value, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
			});
		}

		internal void SetInt32Setting(int id, uint value)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
				var result = RdpWrapper.SetInt32Setting(id, value, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
			});
		}

		internal void SetIntegerSetting(int id, int value)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
				var result = RdpWrapper.SetIntegerSetting(id, value, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
			});
		}

		/// <summary>
		/// Sent as one blocking call like the settings; no matching getter exists in this class.
		/// </summary>
		internal void SetIsReadOnly(bool value)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
				RdpWrapper.SetIsReadOnly(value, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
			});
		}

		internal void SetStringSetting(int id, string value)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
				RdpWrapper.SetStringSetting(id, StringUtils.NullToEmpty(value), out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
			});
		}

        /// <summary>
        /// Unlike SetStringSetting, the value is sent as given, without the NullToEmpty pass.
        /// </summary>
        internal void SetLoadBalanceInfo(string value)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
				RdpWrapper.SetLoadBalanceInfo(value, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
			});
		}

        /// <summary>
        /// Sends a single key value; the overload below sends a scan code together with explicit
        /// flags instead.
        /// </summary>
        internal void SendKey(ushort key)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
				RdpWrapper.SendKey(key, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
			});
		}

        internal void SendKey(ushort scanCode, ushort flags)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
				RdpWrapper.SendKey(scanCode, flags, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
			});
		}

        /// <summary>
        /// The whole keystroke string crosses to the remote side in one call.
        /// </summary>
        internal void SendKeystrokes(string keystrokes)
		{
			ExecuteSynchronous(() =>
			{
				NSException exception;
				RdpWrapper.SendKeystrokes(keystrokes, out exception);
				if (exception != null)
				{
					throw new RdpIpcException(exception);
				}
			});
		}

		/// <summary>
		/// The nested event-argument types below each carry one read-only value, set in the
		/// constructor, to event subscribers.
		/// </summary>
		internal class CursorEventArgs : EventArgs
		{
			private readonly NSCursor _cursor;

			public CursorEventArgs(NSCursor cursor)
			{
				_cursor = cursor;
			}

			public NSCursor Cursor
			{
				get { return _cursor; }
			}
		}

		internal class RectEventArgs : EventArgs
		{
			private readonly CGRect _rect;

			public RectEventArgs(CGRect rect)
			{
				_rect = rect;
			}

			public CGRect Rect
			{
				get { return _rect; }
			}
		}

		internal class SizeEventArgs : EventArgs
		{
			private readonly CGSize _size;

			public SizeEventArgs(CGSize size)
			{
				_size = size;
			}

			public CGSize Size
			{
				get { return _size; }
			}
		}

		/// <summary>
		/// Handler signatures for the four events declared near the top of the class.
		/// </summary>
		internal delegate void DesktopUpdatedEventHandler(object sender, RectEventArgs args);
		internal delegate void CursorUpdatedEventHandler(object sender, CursorEventArgs args);
		internal delegate void DesktopSizeChangedEventHandler(object sender, SizeEventArgs args);
		internal delegate void DesktopReceivedEventHandler(object sender, EventArgs e);
	}
}
