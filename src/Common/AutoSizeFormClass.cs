// 窗体自适应类：Form1 只创建它，不调用任何成员。
namespace KML处理专家
{
    public class AutoSizeFormClass
    {
    }
}
