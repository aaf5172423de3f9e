// Stand-in for KGF's KGFMessageList: the result type of KGFIValidator.Validate (src names the type only).
public class KGFMessageList
{
}
