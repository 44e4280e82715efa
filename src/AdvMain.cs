using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/*--------------------------------------------------------------------------
AdvMain
 Plays one story script through the story parts set below: BustupManager, NameWindow,
 TextMess, LogWindow and AdvFade. AdvStart loads the script; AdvUpdate runs it, one frame at a
 time; at its end completeFunc is called once.

 Script: the text asset "AdvScript/" + file_name (under Resources "com/AdvScript/", as
 GameDefine.RESOUSE_COM_FOLDER places it), loaded by TextAssetMng; UTF-8, one command per
 line. Blank lines and lines starting with '#' are skipped. Arguments are separated by
 spaces; "name" and "text" take the rest of the line, in which "\n" is a line break.
	name <name>							speaker shown in the name window (no name hides it)
	text <message>						types the message and adds it to the log with the
										speaker; a tap shows it whole, the next tap goes on
	bust <charID> <faceID> <pos> <in> <time>
										BustupManager.SetBustup, and waits until it is shown
	face <charID> <faceID>				BustupManager.ChangeBustup
	out <charID> <out> <time>			BustupManager.DeleteBustup (charID 0: everyone)
	gray <type> <time>					BustupManager.SetGrayOut
	fadeout <sec>						AdvFade.fadeOut, and waits until it is done
	fadein <sec>						AdvFade.fadeIn, and waits until it is done
	wait <sec>							waits
--------------------------------------------------------------------------*/
public class AdvMain : MonoBehaviour {
	//----------------------------------------------
	//constant
	const string ADV_DIR = "AdvScript/";		//シナリオの場所 (TextAssetMng: com/AdvScript/)

	enum STATE {
		NONE,		//読み込み前
		RUN,		//コマンド実行
		TEXT,		//テキスト表示中・タップ待ち
		TIME,		//時間待ち
		FADE,		//フェード待ち
		BUSTUP,		//バストアップ登場待ち
		END,		//終了
	}

	//----------------------------------------------
	//public
	public BustupManager bustupManager;
	public NameWindow nameWindow;
	public TextMess textMess;
	public LogWindow logWindow;
	public AdvFade advFade;

	//アドベンチャー終了時
	public Action completeFunc;

	//----------------------------------------------
	//private
	private List<string> lines = new List<string>();
	private int lineIndex = 0;
	private STATE state = STATE.NONE;
	private string speaker = string.Empty;
	private float waitTime = 0.0f;
	private bool isTap = false;

	/*-------------------------------------------------------------
	開始: loads the script and makes it ready for AdvUpdate
	-------------------------------------------------------------*/
	public IEnumerator AdvStart(string fileName) {
		TextAsset asset = null;
		yield return StartCoroutine(SingletonMonoBehaviour<TextAssetMng>.Instance.LoadAsync(ADV_DIR + fileName, (res) => { asset = res; }));

		lines.Clear();
		if( asset == null ){
			// With no script the story ends at once.
			Debug.LogError("AdvMain: no script " + ADV_DIR + fileName);
		}else{
			// Encoding.UTF8.GetString keeps a leading byte order mark as U+FEFF, so without this
			// the first command would match no case label.
			string script = Encoding.UTF8.GetString(asset.bytes).TrimStart('\uFEFF');
			foreach( string line in script.Split('\n') ){
				// Trim also drops the '\r' that Split('\n') leaves on CRLF files, so "wait 1\r"
				// still parses.
				string command = line.Trim();
				if( command.Length > 0 && command[0] != '#' ){
					lines.Add(command);
				}
			}
		}

		// The log window starts closed, after its own Awake has run.
		logWindow.Enable(false);
		nameWindow.Enable(false);
		speaker = string.Empty;
		lineIndex = 0;
		// RUN is set last. Until loading ends the state is NONE, and AdvUpdate does nothing.
		state = STATE.RUN;
	}

	/*-------------------------------------------------------------
	毎フレーム
	-------------------------------------------------------------*/
	public void AdvUpdate() {
		switch( state ){
		case STATE.TEXT:
			if( isTap ){
				if( textMess.IsEnable() ){
					//全文表示
					textMess.FoceDisp();
				}else{
					state = STATE.RUN;
				}
			}
			break;
		case STATE.TIME:
			waitTime -= Time.deltaTime;
			// Overshoot is dropped. "wait 0" still pauses one frame, because the countdown only
			// runs on the next AdvUpdate.
			if( waitTime <= 0.0f ){
				state = STATE.RUN;
			}
			break;
		case STATE.FADE:
			if( !advFade.isUpdate() ){
				state = STATE.RUN;
			}
			break;
		case STATE.BUSTUP:
			if( bustupManager.IsCompleate() ){
				state = STATE.RUN;
			}
			break;
		}
		// A tap counts for one frame only. A tap during a wait, fade or bust is dropped and is not
		// saved for the next text.
		isTap = false;

		// Commands run until one of them waits.
		while( state == STATE.RUN ){
			// completeFunc runs once, because after END this loop is never entered again.
			if( lineIndex >= lines.Count ){
				state = STATE.END;
				if( completeFunc != null ){
					completeFunc();
				}
				break;
			}
			// lineIndex advances before Exec, so a command that starts a wait resumes at the
			// following line.
			Exec(lines[lineIndex++]);
		}
	}

	/*-------------------------------------------------------------
	コマンド実行
	-------------------------------------------------------------*/
	private void Exec(string line) {
		int space = line.IndexOf(' ');
		string command = (space < 0) ? line : line.Substring(0, space);
		string rest = (space < 0) ? string.Empty : line.Substring(space + 1).Trim();
		// RemoveEmptyEntries lets several spaces separate arguments. Too few arguments throw
		// IndexOutOfRangeException, and a non-number throws FormatException.
		string[] args = rest.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);

		switch( command ){
		case "name":
			speaker = rest;
			// A name command with no argument clears the speaker, so later text is logged with an
			// empty name.
			nameWindow.Enable(speaker != string.Empty);
			if( speaker != string.Empty ){
				nameWindow.SetName(speaker);
			}
			break;
		case "text":
			{
				// The script holds the two characters backslash and n; they become a real line
				// break.
				string message = rest.Replace("\\n", "\n");
				textMess.SetTextMessage(message);
				state = STATE.TEXT;
				// The log takes the speaker set by the most recent name command.
				logWindow.AddNode(speaker, message);
			}
			break;
		case "bust":
			bustupManager.SetBustup(ToInt(args[0]), ToInt(args[1]), ToInt(args[2]), ToInt(args[3]), ToFloat(args[4]));
			state = STATE.BUSTUP;
			break;
		case "face":
			bustupManager.ChangeBustup(ToInt(args[0]), ToInt(args[1]));
			break;
		case "out":
			bustupManager.DeleteBustup(ToInt(args[0]), ToInt(args[1]), ToFloat(args[2]));
			break;
		case "gray":
			bustupManager.SetGrayOut(ToInt(args[0]), ToFloat(args[1]));
			break;
		case "fadeout":
			advFade.fadeOut(ToFloat(args[0]));
			state = STATE.FADE;
			break;
		case "fadein":
			advFade.fadeIn(ToFloat(args[0]));
			state = STATE.FADE;
			break;
		case "wait":
			waitTime = ToFloat(args[0]);
			state = STATE.TIME;
			break;
		default:
			Debug.LogWarning("AdvMain: unknown command " + line);
			break;
		}
	}

	private static int ToInt(string str) {
		// InvariantCulture makes "0.5" parse the same under locales that use a decimal comma.
		return int.Parse(str, CultureInfo.InvariantCulture);
	}

	private static float ToFloat(string str) {
		return float.Parse(str, CultureInfo.InvariantCulture);
	}

	/////////////////////////////////////////////////////////////////
	// Event

	/*-------------------------------------------------------------
	画面タップ (the full-screen button of the text window)
	-------------------------------------------------------------*/
	public void onNextButton() {
		isTap = true;
	}

	/*-------------------------------------------------------------
	ログボタン
	-------------------------------------------------------------*/
	public void onLogButton() {
		logWindow.Enable(true);
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0204", false);
	}
}
