/*
 * Two allocation choices: HGlobal 0 and CoTaskMem 1.
 */
namespace QualaZo.QualaZo_II.Tools
{
    enum AllocMethod
    {
        HGlobal,
        CoTaskMem
    }
}
