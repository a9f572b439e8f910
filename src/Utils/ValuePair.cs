namespace Sellezo.PyroSmart.Utils
{
    /// <summary>
    /// A pair of values, e.g. a check limit and a fail limit.
    /// </summary>
    public struct ValuePair<T1, T2>
    {
        private T1 m_value1;
        private T2 m_value2;

        public ValuePair(T1 value1, T2 value2)
        {
            m_value1 = value1;
            m_value2 = value2;
        }

        public T1 Value1
        {
            get { return m_value1; }
            set { m_value1 = value; }
        }

        public T2 Value2
        {
            get { return m_value2; }
            set { m_value2 = value; }
        }
    }
}
