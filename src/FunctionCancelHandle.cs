/*
 * Shared cancellation flag: one side calls SetCancel, worker code polls IsCancel or calls Check,
 * which throws OperationCanceledException once the flag is set, and Reset clears it for reuse.
 */
using System;

namespace FoundationStone
{
    public class FunctionCancelHandle
    {
        volatile bool cancel;

        public bool IsCancel
        {
            get
            {
                return cancel;
            }
        }

        public void Check()
        {
            if (cancel)
            {
                throw new OperationCanceledException();
            }
        }

        public void SetCancel()
        {
            cancel = true;
        }

        public void Reset()
        {
            cancel = false;
        }
    }
}
