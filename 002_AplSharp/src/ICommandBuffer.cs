/*
 * Contract for a command history walked by a movable cursor.
 */
using System;

namespace AplSharp
{
    interface ICommandBuffer
    {
        void Add(String command);
        void MoveBack();
        void MoveForward();
        String Command { get; }
    }
}
