/*
 * Keeps entered commands in order with a cursor that steps back and forward through them; a cursor
 * outside the list reads as an empty string.
 */
using System;
using System.Collections.Generic;

namespace AplSharp
{
    internal class CommandBuffer : ICommandBuffer
    {
        List<String> Buffer = new List<string>();
        /// <summary>
        /// After each Add this sits one past the end, so one MoveBack reaches the newest command.
        /// </summary>
        int Index = -1;

        public void Add(String command)
        {
            Buffer.Add(command);
            Index = Buffer.Count;
        }

        public void MoveBack()
        {
            Index = Math.Max(0, Index-1);
        }

        public void MoveForward()
        {
            Index = Math.Min(Buffer.Count, Index + 1);
        }

        public String Command
        {
            get 
            {
                if(Index < 0 || Index > Buffer.Count-1)
                {
                    return "";
                }

                return Buffer[Index];
            }
        }
    }
}
