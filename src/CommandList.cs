// スクリプトコマンドの種類
public enum CommandList
{
	/// <summary>
	/// CMD_NONE is zero, so a default-initialized value means no command.
	/// </summary>
	CMD_NONE = 0,
	CMD_WAIT,
	CMD_MESSAGE,
	CMD_BG,
	CMD_BUSTUP,
	CMD_BUSTUP_CHANGE,
	CMD_BUSTUP_ANIMATION,
	CMD_BUSTUP_EMOTION,
	CMD_BUSTUP_DELETE,
	CMD_BUSTUP_WAIT,
	CMD_FADE_IN,
	CMD_FADE_OUT,
	CMD_SHAKE,
	CMD_STILL,
	CMD_PLAY_BGM,
	CMD_STOP_BGM,
	CMD_PLAY_SE,
	CMD_STOP_SE,
	CMD_PLAY_JINGLE,
	CMD_STOP_JINGLE,
	CMD_PLAY_VOICE,
	CMD_STOP_VOICE,
	CMD_STOP_SHAKE,
	/// <summary>
	/// CMD_NUM equals the number of members above it, CMD_NONE included.
	/// </summary>
	CMD_NUM,
}
