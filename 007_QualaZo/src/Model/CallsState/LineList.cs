namespace QualaZo.Model.CallsState
{
  using System.Collections.Generic;
  using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

  /// <summary>
  /// This class is used to store QualaZo terminal lines statuses
  /// </summary>
  internal class LineList : ILineList
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LineList"/> class.
    /// </summary>
    public LineList()
    {
    }

    /// <summary>
    /// Gets or sets the line list.
    /// </summary>
    /// <value>
    /// The line list.
    /// </value>
    public List<LineParam> Lines
    {
      get;
      set;
    }

    /// <summary>
    /// Adds the line.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="comment">The comment.</param>
    /// <param name="isPass">if set to <c>true</c> [is pass].</param>
    public void AddLine(string id, string comment, bool isPass)
    {
      // Lines starts out null and is created on the first add, so readers must allow for null
      // until a line has been added.
      this.Lines = this.Lines ?? new List<LineParam>();
      LineParam lp = new LineParam();
      lp.Id = id;
      lp.Comment = comment;
      lp.IsPass = isPass;
      // Nothing checks for duplicates, so adding the same id twice stores two entries in call
      // order.
      this.Lines.Add(lp);
    }

    /// <summary>
    /// Adds the line.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="comment">The comment.</param>
    /// <param name="objectNum">The object num.</param>
    /// <param name="state">The state.</param>
    /// <param name="isPass">if set to <c>true</c> [is pass].</param>
    public void AddLine(string id, string comment, string objectNum, ELineParamState? state, bool isPass)
    {
      // Unlike the shorter overload, this one also sets the object number and the state, and the
      // state may be null.
      this.Lines = this.Lines ?? new List<LineParam>();
      LineParam lp = new LineParam();
      lp.Id = id;
      lp.Comment = comment;
      lp.ObjectNum = objectNum;
      lp.State = state;
      lp.IsPass = isPass;
      this.Lines.Add(lp);
    }
  }
}
