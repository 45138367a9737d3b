/*
 * Pairs an ISubscriber with an integer position in a small mutable holder. The constructor stores
 * both values through the public properties, and either value can be replaced later. Neither value
 * is validated, so a null subscriber or a negative position is kept as given.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
   #region DBSubscriber
   class DBSubscriber:IDBSubscriber {

       //===========================================================================
       // Fields
       //===========================================================================

       private int position;
       private ISubscriber subscriber;

       //===========================================================================
       // Properties
       //===========================================================================

       public int Position {
           get { return position; }
           set { position = value; }
       }
       public ISubscriber Subscriber {
           get { return subscriber; }
           set { subscriber = value; }
       }

       //===========================================================================
       // Constructor
       //===========================================================================
       internal DBSubscriber(int position, ISubscriber sub) {
           Position = position;
           Subscriber = sub;
       }
   }
   #endregion DBSubscriber
}
