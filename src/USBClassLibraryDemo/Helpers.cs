using Net.Pkcs11Interop.HighLevelAPI;

namespace USBClassLibraryDemo
{
    public static class Helpers
    {
        /// <summary>
        /// Returns the first slot that holds an initialized token, or null when there is none.
        /// </summary>
        public static Slot FindSlot(Pkcs11 pkcs11)
        {
            foreach (Slot slot in pkcs11.GetSlotList(true))
            {
                if (slot.GetTokenInfo().TokenFlags.TokenInitialized)
                {
                    return slot;
                }
            }
            return null;
        }
    }
}
