/*
 * Event arguments that carry a list of USRv1 items, set in the constructor through a private
 * setter.
 */
using System;
using System.Collections.Generic;

namespace QualaZo.QUALAVIK.Control
{
    public class USREventArgs : EventArgs
    {
        List<USRv1> _data;
        public USREventArgs(List<USRv1> arg)
        {
            Data = arg;
        }

        public List<USRv1> Data { get => _data; private set => _data = value; }
    }
}
