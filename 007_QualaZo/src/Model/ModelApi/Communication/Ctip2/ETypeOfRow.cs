/*
 * Ten row kinds 0 to 9. DelAll is 0, so an unset row type reads as DelAll.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum ETypeOfRow
    {
        DelAll,
        AddRow,
        AddField,
        DelRow,
        DelField,
        Update,
        RowEnd,
        DataLost,
        UpdateAll,
        Row
    }
}
