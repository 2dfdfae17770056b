/*
 * Defines two language choices, English and Russian.
 */
namespace ColonyDefense
{
    public enum CurrentLanguage
    {
        English,
        Russian
    };
}
