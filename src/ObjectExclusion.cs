/*
 * Counts the current users of an object under a lock and lets removal wait for them. IncrementRef
 * grants a reference, and DecrementRef gives it back. WaitRemoveObject and CanRemove first flag
 * removal, so no new references start, then check whether the count is zero.
 */
namespace DSS.DeviceOperation{
    /// <summary>
    /// オブジェクト排他用クラス
    /// </summary>
    public class ObjectExclusion
    {
        private object lockRefCount = new object();
        private volatile int m_refCount;
        private volatile bool m_prepareRemove;

        internal void WaitRemoveObject()
        {
            m_prepareRemove = true;
            while (true)
            {
                lock (lockRefCount)
                {
                    if (m_refCount == 0)
                        break;
                }
                //デッドロックを回避するため、ロックの外で待機
                System.Threading.Thread.Sleep(10);
            }
        }

        internal bool CanRemove()
        {
            m_prepareRemove = true;
            lock (lockRefCount)
            {
                if (m_refCount == 0)
                    return true;
            }
            return false;
        }
        internal int IncrementRef()
        {
            lock(lockRefCount)
            {
                // Once removal is flagged, 0 is returned as a refusal, and granted counts start at
                // 1. The flag is never cleared here.
                if (m_prepareRemove == true)
                    return 0;
                return ++m_refCount;
            }
        }
        internal int DecrementRef()
        {
            lock (lockRefCount)
            {
                // The count is held at zero, so an unmatched DecrementRef cannot push it negative.
                if (m_refCount > 0)
                    --m_refCount;
                return m_refCount;
            }
        }
    }
}
