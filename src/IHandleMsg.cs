/// <summary>
/// Receives a message as an IStringObjectDict of parameters through HandleMsg.
/// </summary>
public interface IHandleMsg {
    void HandleMsg(IStringObjectDict _param);
}
