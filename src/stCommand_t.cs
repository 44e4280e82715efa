/// <summary>
/// Command record: an integer ID plus integer and text arguments.
/// </summary>
public struct stCommand_t
{
    public int    CmdID;
    public int[]  Arg;
    public string[] ArgText;
}
