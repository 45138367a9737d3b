/*
 * Builds the book-search commands, and every command it creates is given the one facade passed in
 * at construction. A null facade is rejected right away, so none of the getters can hand out a
 * command that has no facade.
 */
using System;

namespace QualaZo.Controller.Model.BookSearchControllerCommands
{
    internal class BookSearchCmdFactory
    {
        private IBookSearchControllerElement facade = null;
        public BookSearchCmdFactory(IBookSearchControllerElement facade)
        {
            if (facade != null)
            {
                this.facade = facade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public AssignHandlerCmd GetAssignHandlerCmd()
        {
            return new AssignHandlerCmd(facade);
        }

        public ReleaseHandlerCmd GetReleaseHandlerCmd()
        {
            return new ReleaseHandlerCmd(facade);
        }

        public FindInBookCmd GetFindInBookCmd()
        {
            return new FindInBookCmd(facade);
        }
    }
}
