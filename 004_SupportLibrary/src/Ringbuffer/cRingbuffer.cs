/*
 * Keeps up to a fixed number of elements in a circular array and drops the oldest one when a new
 * element arrives while the buffer is full. Elements are addressed in two ways: by a zero-based
 * index relative to the oldest stored element, or by an absolute index that counts every element
 * ever added, so an element keeps its number after older ones are dropped. Reads find the physical
 * slot as (zero-based index + read position) modulo capacity, while AddElement writes at the write
 * position and advances it. Most public methods lock the backing array, and the private Unlocked
 * variants repeat the same lookups for use inside an already locked section.
 */
using System;

namespace SupportLibrary.Ringbuffer
{
    // A fixed-size ringbuffer of programmable size where old elements get thrown away on overrun.
    public class cRingbuffer<T>
    {
        /// <summary>
        /// Backing array, which also serves as the lock object for every locked method.
        /// </summary>
        private T[] m_ringbuffer;
        private int m_length; // number of valid (written) entries
        private int m_max_index; // total number of written elements - 1 (describes highest absolute index stored in buffer)
        private int m_min_index; // total number of deleted elements
        private int m_write_pos; // next writing position
        private int m_read_pos; // next reading position
        private int m_capacity; // capacity of the ringbuffer.

        public cRingbuffer(int num_target_elements)
        {
            // Tries the requested size first and halves it after each failed allocation, e.g. 1000
            // fails, then 500 is tried, then 250; the loop also stops once halving reaches zero.
            bool is_created = false;
            while (is_created == false)
            {
                try
                {
                    m_ringbuffer = new T[num_target_elements];
                    is_created = true;
                }
                catch
                {
                    num_target_elements /= 2;
                    is_created = false;

                    if (num_target_elements <= 0)
                        is_created = true;
                }
            }

            // Capacity comes from the array actually allocated, so it can be smaller than
            // requested; a capacity of 0 makes every m_capacity > 0 check fail, so reads return
            // false and AddElement stores nothing.
            m_capacity = m_ringbuffer.Length;
            m_length = 0;
            m_write_pos = 0;
            m_read_pos = 0;
            m_min_index = 0;
            // Starts at -1 so the first added element gets absolute index 0, matching m_min_index.
            m_max_index = -1;

            GC.Collect();
        }





        // Elements are accessed through zero-based index (0 to length-1) or through absolute playlist index (min_index to max_index).

        public bool GetElementByZeroIndex(int index, ref T element)
        {
            int actual_index;

            lock (m_ringbuffer)
            {
                if (index >= 0 && index < m_length && m_capacity > 0)
                {
                    // Example: capacity 4, read position 3, index 2 gives slot (2 + 3) % 4 = 1.
                    actual_index = (index + m_read_pos) % m_capacity;
                    element = m_ringbuffer[actual_index];
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }



        public bool GetElementByAbsoluteIndex(int abs_index, ref T element)
        {
            int zero_based_index, actual_index;

            lock (m_ringbuffer)
            {
                // Example: after 10 elements were dropped m_min_index is 10, so absolute index 12
                // maps to zero-based 2; absolute indexes below m_min_index become negative and
                // return false.
                zero_based_index = abs_index - m_min_index;

                if (zero_based_index >= 0 && zero_based_index < m_length && m_capacity > 0)
                {
                    actual_index = (zero_based_index + m_read_pos) % m_capacity;
                    element = m_ringbuffer[actual_index];
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }



        public bool GetLastElement(ref int index, ref int abs_index, ref T element)
        {
            int actual_index;

            lock (m_ringbuffer)
            {
                // Both ref outputs are written even when the buffer is empty, giving index -1 and
                // abs_index m_min_index - 1.
                index = m_length - 1; // zero-based buffer index of last elements
                abs_index = index + m_min_index; // playlist index = ringbuffer index + min_index

                if (index >= 0 && m_capacity > 0)
                {
                    actual_index = (index + m_read_pos) % m_capacity;
                    element = m_ringbuffer[actual_index];
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }



        public bool GetLastElement(ref T element)
        {
            int index;
            int actual_index;

            lock (m_ringbuffer)
            {
                // Same lookup as the overload above, without reporting the indexes.
                index = m_length - 1; // zero-based buffer index of last elements

                if (index >= 0 && m_capacity > 0)
                {
                    actual_index = (index + m_read_pos) % m_capacity;
                    element = m_ringbuffer[actual_index];
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }







        public int GetLastElementAbsoluteIndex()
        {
            lock (m_ringbuffer)
            {
                // Not guarded for an empty buffer: it returns m_min_index - 1, e.g. 2 after three
                // elements were added and then all three cleared with ClearFirstElements(3).
                return m_length - 1 + m_min_index;
            }
        }




        public bool GetFirstElement(ref int abs_index, ref T element)
        {
            int index, actual_index;

            lock (m_ringbuffer)
            {
                index = 0;
                // abs_index is set even when the buffer is empty and false is returned.
                abs_index = m_min_index;

                if (index >= 0 && index < m_length && m_capacity > 0)
                {
                    actual_index = (index + m_read_pos) % m_capacity;
                    element = m_ringbuffer[actual_index];
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }



        public bool GetFirstElement(ref T element)
        {
            int index, actual_index;

            lock (m_ringbuffer)
            {
                index = 0;
                // With index fixed at 0, the check amounts to the buffer being non-empty.
                if (index >= 0 && index < m_length && m_capacity > 0)
                {
                    actual_index = (index + m_read_pos) % m_capacity;
                    element = m_ringbuffer[actual_index];
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public int GetFirstElementAbsoluteIndex()
        {
            lock (m_ringbuffer)
            {
                // Unlike GetLastElementAbsoluteIndex, an empty buffer reports -1 here.
                if(m_length > 0)
                    return m_min_index;
                else
                    return -1;
            }
        }

        public int GetLength()
        {
            // Reads the count without taking the lock.
            return m_length;
        }



        public int GetCapacity()
        {
            return m_capacity;
        }


        // Store an element in the ringbuffer.
        // If the buffer is full, the oldest element is dropped and passed back through cleared_element.

        public bool AddElement(T element, ref bool clear_element, ref T cleared_element)
        {
            // clear_element is only ever set to true, in the full case, so the caller has to reset
            // it to false before each call to tell whether an element was dropped.
            lock (m_ringbuffer)
            {
                // Case I: Space available, simply add at write_pos
                if (m_length < m_capacity && m_capacity > 0)
                {
                    m_ringbuffer[m_write_pos] = element;
                    m_write_pos = (m_write_pos + 1) % m_capacity;
                    m_max_index++;
                    m_length++;

                    return true;
                }

                // Case II: Buffer fully loaded.
                //          Simply overwrite and increase all counters.
                else if (m_length == m_capacity && m_capacity > 0)
                {
                    // Pass deleted element first element outside of this method
                    GetFirstElementUnlocked(ref cleared_element);
                    // When full, the write position equals the read position, so the oldest
                    // element is copied out before its slot is overwritten.
                    clear_element = true;

                    // Example: capacity 3, full, read and write both at 1: slot 1 is passed out,
                    // read moves to 2, the new element goes to slot 1, write moves to 2; m_length
                    // stays 3.
                    m_read_pos = (m_read_pos + 1) % m_capacity;
                    m_ringbuffer[m_write_pos] = element;

                    m_write_pos = (m_write_pos + 1) % m_capacity;
                    m_max_index++;
                    m_min_index++;

                    return true;
                }
            }

            // Reached only when capacity is 0; true is returned although nothing was stored.
            return true;
        }





        public bool ClearFirstElements(int num_elements)
        {
            lock (m_ringbuffer)
            {
                // Zero, negative or more elements than stored are rejected with false and nothing
                // changes.
                if (num_elements > 0 && num_elements <= m_length)
                {
                    for (int i = 0; i < num_elements; i++)
                    {
                        // Stepping one slot at a time gives the same result as (m_read_pos +
                        // num_elements) % m_capacity; the write position and m_max_index stay, so
                        // absolute indexes of the remaining elements are unchanged.
                        m_read_pos = (m_read_pos + 1) % m_capacity;
                    }
                    m_min_index += num_elements;
                    m_length -= num_elements;
                    return true;
                }

                else
                {
                    return false;
                }
            }
        }




        // Completely clear the buffer.

        public void Clear()
        {

            lock (m_ringbuffer)
            {
                // Only the counters are reset; old values stay in the array but can no longer be
                // reached, and absolute indexes restart at 0.
                m_length = 0;
                m_write_pos = 0;
                m_read_pos = 0;
                m_max_index = -1;
                m_min_index = 0;
            }
        }




        /// <summary>
        /// Same lookup as GetElementByZeroIndex without taking the lock, so the caller has to hold
        /// the lock on m_ringbuffer.
        /// </summary>
        private bool GetElementByZeroIndexUnlocked(int index, ref T element)
        {
            int actual_index;

            if (index >= 0 && index < m_length && m_capacity > 0)
            {
                actual_index = (index + m_read_pos) % m_capacity;
                element = m_ringbuffer[actual_index];
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Lock-free form of GetFirstElement, called by AddElement while it already holds the lock.
        /// </summary>
        private bool GetFirstElementUnlocked(ref T element)
        {
            int index, actual_index;

            index = 0;
            if (index >= 0 && index < m_length && m_capacity > 0)
            {
                actual_index = (index + m_read_pos) % m_capacity;
                element = m_ringbuffer[actual_index];
                return true;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// Lock-free form of GetLastElement; the caller has to hold the lock on m_ringbuffer.
        /// </summary>
        private bool GetLastElementUnlocked(ref T element)
        {
            int index, actual_index;

            index = m_length - 1; // zero-based buffer index of last elements

            if (index >= 0 && m_capacity > 0)
            {
                actual_index = (index + m_read_pos) % m_capacity;
                element = m_ringbuffer[actual_index];
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
