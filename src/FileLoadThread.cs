/*
 * Loads files on one background thread. AddTask queues a LoadTask and starts the thread if it is
 * not running. The thread dequeues tasks in order, reads each whole file, and runs it through the
 * XOR decoder when the path ends in "e". It then sets the bytes and a success or failure state on
 * the task object the caller holds, which callers poll.
 */
using UnityEngine;
using System;
using System.Threading;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class FileLoadThread : SingletonMonoBehaviour<FileLoadThread>
{
	public enum TASK_STATE
	{
		DISENABLE,
		WAITE,
		RUN,
		SUCCESS,
		FAILD,
		NUM,
	}

	public class LoadTask
	{
		public string filePath;
		public byte[] buf;
		public TASK_STATE state;

		public LoadTask()
		{
			filePath = string.Empty;
			buf = null;
			state = TASK_STATE.DISENABLE;
		}
		public LoadTask(string path)
		{
			filePath = path;
			buf = null;
			state = TASK_STATE.WAITE;
		}
		public bool IsLoading()
		{
			return ( state == TASK_STATE.WAITE || state == TASK_STATE.RUN );
		}
	}

	Thread thread;
	bool running;
	bool isLoading;

	DateTime waitStartTime;

	Queue<LoadTask> qTask = new Queue<LoadTask>();

	void Awake()
	{
		ThreadStart();
	}

	void OnDestroy()
	{
		ThreadStop();
	}

	public void ThreadStart()
	{
		if( running == false ){
			running = true;
			isLoading = false;
			thread = new Thread(ThreadMain);
			thread.Start();
			waitStartTime = DateTime.Now;
		}
	}

	public void ThreadStop()
	{
		running = false;
	}

	void ThreadMain()
	{
		FileStream f_stream;
		BinaryReader br;
		byte[] buf = null;

		while ( running ) {
			if( qTask.Count > 0 ){
				isLoading = true;
				LoadTask task;
				lock(qTask){
					task = qTask.Dequeue();
				}
				task.state = TASK_STATE.RUN;
				try{
					f_stream = new FileStream( task.filePath, FileMode.Open, FileAccess.Read );
					br = new BinaryReader(f_stream);
					// 拡張子で暗号化しているかを判断
					if( task.filePath.Substring( (task.filePath.Length-1) ) == "e" ){
						buf = Encrypt.DecryptType2( br.ReadBytes((int)f_stream.Length) );
					}
					else{
						buf = br.ReadBytes((int)f_stream.Length);
					}
					br.Close();
					f_stream.Close();
					task.state = TASK_STATE.SUCCESS;
					task.buf = buf;
				}
				catch( Exception ex ) {
					Debug.LogError("LoadDataAsync Failed! name:" + task.filePath + ":" + ex);
					task.state = TASK_STATE.FAILD;
					task.buf = null;
				}
				isLoading = false;
				waitStartTime = DateTime.Now;
			}
			else{

				DateTime now = DateTime.Now;
				now = now.AddSeconds(-1.0);
				// Polling slows once more than a second has passed since the last task or the
				// thread start. At 1.5 s idle each check sleeps 1000 ms; at 0.5 s idle it sleeps
				// 100 ms.
				if( now.CompareTo(waitStartTime) > 0 ){
					Thread.Sleep(1000);
				}
				else{
					Thread.Sleep(100);
				}
			}
		}
	}

	public int GetQueueCount()
	{
		return qTask.Count;
	}

	public LoadTask AddTask(string filePath)
	{
		LoadTask task = new LoadTask(filePath);
		lock(qTask){
			qTask.Enqueue(task);
		}
		ThreadStart();
		return task;
	}

	public bool IsLoading()
	{
		if( qTask.Count > 0 || isLoading ){
			return true;
		}
		return false;
	}
}
