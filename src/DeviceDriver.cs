/*
 * Wraps a native sound DLL for loading and playing files by sound ID. An ID is a file name's index
 * in one static list, so each name is loaded once and keeps its ID. The list and the availability
 * flag are shared by every instance. Initialize must succeed first. Until then each method returns
 * a neutral value (-1, 0 or true) without calling the DLL, except CutVoice. The play methods load
 * files on demand through LoadFile.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

    public sealed class DeviceDriver
    {
        private static bool isAvailable = false; //DLLが使えるかどうか
		public static int DefaultSlot = 1;
        public static int ActiveSlot = 0;

		/// <summary>
		/// This copies DefaultSlot when the object is built, so later changes to DefaultSlot don't
		/// reach existing instances.
		/// </summary>
		public int DefaultId = DefaultSlot;

	    [DllImport("YamSounddx.dll", EntryPoint = "InitSoundDx")]
        public static extern bool InitSoundDx(System.IntPtr p0, int p1);
	    [DllImport("YamSounddx.dll", EntryPoint = "LoadSoundDx")]
        public static extern long LoadSoundDx(string p0, int p1, int p2);
	    [DllImport("YamSounddx.dll", EntryPoint = "PlaySoundDx")]
        public static extern int PlaySoundDx(int p0);
	    [DllImport("YamSounddx.dll", EntryPoint = "PlaySoundLoopDx")]
        public static extern int PlaySoundLoopDx(int p0);
	    [DllImport("YamSounddx.dll", EntryPoint = "PlayStopDx")]
        public static extern long PlayStopDx(int p0);
	    [DllImport("YamSounddx.dll", EntryPoint = "PlayStopLoopDx")]
        public static extern long PlayStopLoopDx(int p0);
	    [DllImport("YamSounddx.dll", EntryPoint = "PlayClearDx")]
        public static extern void PlayClearDx();
	    [DllImport("YamSounddx.dll", EntryPoint = "PlayGetStatusDx")]
        public static extern int PlayGetStatusDx(int p0);
	    [DllImport("YamSounddx.dll", EntryPoint = "PlayPanDx")]
        public static extern void PlayPanDx(int p0, int p1);
	    [DllImport("YamSounddx.dll", EntryPoint = "PlayVolumeDx")]
        public static extern void PlayVolumeDx(int p0, int p1);
	    [DllImport("YamSounddx.dll", EntryPoint = "PlayPitchDx")]
        public static extern void PlayPitchDx(int p0, int p1);
	    [DllImport("YamSounddx.dll", EntryPoint = "ChgSoundSeiteki")]
        public static extern void ChgSoundSeiteki();
	    [DllImport("YamSounddx.dll", EntryPoint = "SetCutVoice")]
        public static extern void SetCutVoice(int p0);

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="handle">キャンバスの窓ハンドル</param>
        public void Initialize(System.IntPtr handle)
        {
            // A second call after success returns here and keeps the existing list. After a failed
            // init, the list is still created and a later call tries again.
            if (isAvailable) { return; }
            isAvailable = InitSoundDx(handle, 6287);

            loadedFiles = new System.Collections.Generic.List<string>();
        }


		/// <summary>
		/// 音ロード
		/// 
		/// 引換えに音IDが帰ってくるのｗ
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public int Load(string fileName)
		{
			return LoadFile(fileName, this.DefaultId);
		}
		
		/// <summary>
		/// Names are matched exactly and case-sensitively. A new name is appended and its ID is the
		/// old count, so the third distinct file gets 2. The slot is used only on a file's first
		/// load.
		/// </summary>
		public int LoadFile(string fileName, int slot)
		{
			int soundId;
			if (! isAvailable) { return -1; }

			//ロード済みかどうか
			soundId = loadedFiles.IndexOf(fileName);
			
			//なかったら
			if (soundId < 0)
			{
				loadedFiles.Add(fileName);
				soundId = loadedFiles.Count - 1;

				// The DLL's return value is ignored, so the ID is handed out even if the native
				// load fails.
				LoadSoundDx(fileName, soundId, slot);
			}
			return soundId;
		}

		
		/// <summary>
		/// 音再生
		/// </summary>
		/// <param name="fileName">音ファイル名</param>
		/// <returns></returns>
		public int Play(string fileName)
		{
			return this.PlayOnce(fileName, this.DefaultId);
		}

		public int PlayOnce(string fileName, int slot)
		{
			// Returning 0 when unavailable gives the same value as the ID of the first loaded
			// file.
			if (! isAvailable) { return 0; }

			int soundId = this.LoadFile(fileName, slot);
			PlaySoundDx(soundId);

			return soundId;
		}

		
		/// <param name="fileName">音ファイル名</param>
		/// <returns></returns>
		public int PlayLoop(string fileName)
		{
			return this.PlayLooped(fileName, this.DefaultId);
		}


		public int PlayLooped(string fileName, int slot)
		{
			if(! isAvailable){return 0;}

            int soundId = this.LoadFile(fileName, slot);
            PlaySoundLoopDx(soundId);
            
			return soundId;
		}

		
		/// <summary>
		/// 音を鳴らして終わるまで待つ
		/// 
		/// </summary>
		/// <param name="fileName">音ファイル名</param>
		/// <returns></returns>
		public int PlayAndWait(string fileName)
		{
			return PlayAndWaitFile(fileName, this.DefaultId);
		}

		/// <summary>
		/// This polls the status every 50 ms until it reads 0, blocking the calling thread until
		/// then.
		/// </summary>
		public int PlayAndWaitFile(string fileName, int slot)
		{
			if( !isAvailable ){ return 0; }

			int soundId = this.LoadFile(fileName, slot);
			PlaySoundDx(soundId);

			//再生が終了するまでループ
			while(true)
			{
                if (PlayGetStatusDx(soundId) == 0) { break; }
				System.Threading.Thread.Sleep(50);
			}

			return soundId;
		}


		/// <summary>
		/// 音を鳴らして終わるまで待たない
		/// </summary>
		/// <param name="soundId"></param>
		/// <returns></returns>
		public int PlayById(int soundId)
		{
			if( !isAvailable ){ return 0;}

			PlaySoundDx(soundId);
			return soundId;
		}


		public bool IsStopped(int soundId)
		{
			// An unavailable library counts as stopped.
			if (!isAvailable) { return true; }
            if (PlayGetStatusDx(soundId) == 0) { return true; }
			return false;
		}


		/// <summary>
		/// This plays an ID that must already be loaded and then blocks like PlayAndWaitFile.
		/// </summary>
		public void WaitForById(int soundId)
		{
			if (!isAvailable) { return; }


			PlaySoundDx(soundId);

            //再生が終了するまでループ
            while (true)
			{
                if (PlayGetStatusDx(soundId) == 0) { break; }
				System.Threading.Thread.Sleep(50);
			}
			return;
		}


		public void SetPan(int soundId, int value)
		{
			if (!isAvailable) { return; }
			PlayPanDx(soundId, value);
		}
		public void SetVolume(int soundId, int value)
		{
			if (!isAvailable) { return; }
			PlayVolumeDx(soundId, value);
		}
		
		public void SetPitch(int soundId, int value)
		{
			if (!isAvailable) { return; }
			PlayPitchDx(soundId, value);
		}


		/// <summary>
		/// 音の再生を止める
		/// </summary>
		/// <param name="soundId"></param>
		public void StopById(int soundId)
		{
			if (!isAvailable) { return; }
			PlayStopDx(soundId);
		}
		public void StopLoopById(int soundId)
		{
			if (!isAvailable) { return; }
			PlayStopLoopDx(soundId);
		}


		/// <summary>
		/// 全部開放
		/// </summary>
		public void ClearAll()
		{
			if (!isAvailable) { return; }
            // Clearing the list makes IDs start again at 0 after this call.
            loadedFiles.Clear();
			PlayClearDx();
		}
		
		public void CutVoice(int value)
		{
            // There is no availability check here, so the DLL is called even before Initialize.
            SetCutVoice(value);
		}

		private static System.Collections.Generic.List<string> loadedFiles = null;
	}
