/// <summary>
/// Holds a single frame-rate flag, set to false by Init.
/// </summary>
public class QualityWork {

	public bool fpsType;

	public QualityWork() { Init(); }

	public void Init() {
		fpsType = false;
	}
}
