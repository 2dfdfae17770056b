/*
 * Callback contract: CallBack receives the IActionEvent being reported.
 */
namespace ColonyDefense
{
    public interface IActionListener
    {
        void CallBack(IActionEvent e);
    }
}
