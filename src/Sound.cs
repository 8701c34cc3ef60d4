/*
 * Plays a sound embedded as a manifest resource of the executing assembly on a thread-pool worker,
 * so the caller of Play does not wait. Play queues ThreadProc with the resource name, and
 * ThreadProc opens that resource stream, reads it, rewinds it and hands it to SoundPlayer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;
using System.Media;

namespace WiMax
{
	/// <summary>
	/// Plays an embedded sound resource.
	/// </summary>
	internal class Sound
	{
		private enum Flags
		{
			SND_SYNC      = 0x0000,
			SND_ASYNC     = 0x0001,
			SND_NODEFAULT = 0x0002,
			SND_MEMORY    = 0x0004,
			SND_LOOP      = 0x0008,
			SND_NOSTOP    = 0x0010,
			SND_NOWAIT    = 0x00002000,
			SND_ALIAS     = 0x00010000,
			SND_ALIAS_ID  = 0x00110000,
			SND_FILENAME  = 0x00020000,
			SND_RESOURCE  = 0x00040004,
		}

		private string m_fileName;

		public Sound()
		{
		}
		public Sound(string fileName)
		{
			m_fileName  = fileName;
		}

		[DllImport("CoreDll.DLL",EntryPoint="PlaySound",SetLastError=true)]
		static extern int WCE_PlaySound(string szSound, IntPtr hMod, int flags);
		[DllImport("CoreDll.DLL",EntryPoint="PlaySound",SetLastError=true)]
		static extern int WCE_PlaySoundBytes(byte[] szSound, IntPtr hMod, int flags);

		static public void Play(string name)
		{
			// Fire a worker thread
			ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadProc), name);
		}

		/// <summary>
		/// The name is handed to each worker, so every Play call plays its own sound.
		/// </summary>
		static void ThreadProc(Object stateInfo) 
		{
			// The name must match an embedded resource's manifest name; for an unknown name this
			// call returns null.
			Stream file = Assembly.GetExecutingAssembly().GetManifestResourceStream((string)stateInfo) ;
			byte[] tune;
			tune = new byte[file.Length];
			file.Read (tune, 0, (int)file.Length);

			SoundPlayer player = new SoundPlayer(file);
			// Read left the position at the end of the stream, so it is set back to zero before
			// playing.
			player.Stream.Position = 0;
			player.Play();
		}
	}
}
