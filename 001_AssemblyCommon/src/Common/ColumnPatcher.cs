/*
 * Reads and writes one column value at a time through the shared bitPacker, with widths taken from
 * size, so a writer and a reader must make the same sequence of calls with the same size settings.
 * Each value type has a plain pair of methods and a two-argument pair. The integer pairs store the
 * XOR of a reference value and the new value. The float, vector, quaternion and ID pairs instead
 * store a one-bit changed flag, followed by the new value only when it differs. IDs are not
 * written directly but as their position in the sorted referredIDs list, so both sides need the
 * same list.
 */
using System;

namespace Common
{
    public class ColumnPatcher
    {
        /// <summary>
        /// Shared cursor for every call: each method appends to or consumes from it in call order,
        /// so Pack and Unpack calls must line up one for one.
        /// </summary>
        public BitPacker bitPacker;
        /// <summary>
        /// Read on every call rather than captured, so a caller can change bits, sign or exponent
        /// between columns and each later call uses the new widths.
        /// </summary>
        public SizeAttribute size = new SizeAttribute( -1 );
        /// <summary>
        /// Sorted lookup list for PackID and UnpackID. Only the first referredIDCount entries are
        /// searched or accepted, so the array may be longer than the live data.
        /// </summary>
        public ulong[] referredIDs;
        public int referredIDCount;

        public UserTables users;
        public ItemTables items;
        public CardTables cards;

        public void PackBool( bool val )
        {
            // Always exactly one bit, whatever size holds.
            bitPacker.PackByte( (byte)(val == true ? 1 : 0), 1 );
        }
        public bool UnpackBool()
        {
            // Any non-zero bit reads as true, matching the one-bit width PackBool writes.
            return ( bitPacker.UnpackByte( 1 ) != 0 ? true : false );
        }

        // ############################### INT8   ################################### //
        public void PackByta( byte val )
        {
            bitPacker.PackByte( val, size.bits );
        }


        /// <summary>
        /// XOR delta: writes val1 ^ val2 so the reader, given the same val1, recovers val2. With
        /// val1 = 5 and val2 = 6 it writes 3, and 5 ^ 3 gives 6 back; an unchanged value writes 0.
        /// </summary>
        public void PackByte( byte val1, byte val2 )
        {
            bitPacker.PackByte( 
                (byte)(val1 ^ val2),
                size.bits );
        }
        public byte UnpackByte()
        {
            return bitPacker.UnpackByte( size.bits );
        }
        /// <summary>
        /// Reader for PackByte(val1, val2): reads size.bits bits and XORs them with the same val1
        /// the writer used, returning a byte.
        /// </summary>
        public byte UnpackUInt32( byte val1 )
        {
            return (byte)(val1 ^
                bitPacker.UnpackByte( size.bits ) );
        }

        public void PackUInt32( uint val )
        {
            bitPacker.PackUInt32( val, size.bits );
        }
        /// <summary>
        /// Same XOR scheme as the byte pair. The caller must pass the identical val1 to
        /// UnpackUInt32(val1), or the result is off by the XOR of the two references.
        /// </summary>
        public void PackUInt32( uint val1, uint val2 )
        {
            bitPacker.PackUInt32( val1 ^ val2, size.bits );
        }
        public uint UnpackUInt32()
        {
            return bitPacker.UnpackUInt32( size.bits );
        }
        public uint UnpackUInt32( uint val1 )
        {
            return val1 ^ bitPacker.UnpackUInt32( size.bits );
        }

        public void PackSInt32( Int32 val )
        {
            bitPacker.PackSInt32( val, size.bits );
        }
        /// <summary>
        /// The XOR of two signed values is itself signed, so it goes through PackSInt32 with the
        /// same width as a plain signed value.
        /// </summary>
        public void PackSInt32( Int32 val1, Int32 val2 )
        {
            bitPacker.PackSInt32( val1 ^ val2, size.bits );
        }
        public Int32 UnpackSInt32()
        {
            return bitPacker.UnpackSInt32( size.bits );
        }
        public Int32 UnpackSInt32( Int32 val1 )
        {
            return val1 ^ bitPacker.UnpackSInt32( size.bits );
        }

        /// <summary>
        /// The 64-bit methods follow the 32-bit pattern, with size.bits chosen per column.
        /// </summary>
        public void PackUInt64( UInt64 val )
        {
            bitPacker.PackUInt64( val, size.bits );
        }
        public void PackUInt64( UInt64 val1, UInt64 val2 )
        {
            bitPacker.PackUInt64( val1 ^ val2, size.bits );
        }
        public UInt64 UnpackUInt64()
        {
            return bitPacker.UnpackUInt64( size.bits );
        }
        public UInt64 UnpackUInt64( UInt64 val1 )
        {
            return val1 ^ bitPacker.UnpackUInt64( size.bits );
        }

        public void PackSInt64( Int64 val )
        {
            bitPacker.PackSInt64( val, size.bits );
        }
        public void PackSInt64( Int64 val1, Int64 val2 )
        {
            bitPacker.PackSInt64( val1 ^ val2, size.bits );
        }
        public Int64 UnpackSInt64()
        {
            return bitPacker.UnpackSInt64( size.bits );
        }
        public Int64 UnpackSInt64( Int64 val1 )
        {
            return val1 ^ bitPacker.UnpackSInt64( size.bits );
        }


        /// <summary>
        /// Full variants ignore size and hand the whole value to bitPacker, keeping full precision
        /// at a higher bit cost.
        /// </summary>
        public void PackSingleFull( Single val )
        {
            bitPacker.PackSingle( val );
        }
        /// <summary>
        /// Change-flag delta rather than XOR: one 0 bit when val1 equals val2, otherwise a 1 bit
        /// followed by val2 in full. The comparison is exact float equality, so NaN never matches
        /// itself and always takes the flagged path.
        /// </summary>
        public void PackSingleFull( Single val1, Single val2 )
        {
            if( val1 == val2 )
            {
                bitPacker.PackByte( 0, 1 );
                return;
            }
            else
            {
                bitPacker.PackByte( 1, 1 );
                bitPacker.PackSingle( val2 );
            }
        }
        public Single UnpackSingleFull()
        {
            return bitPacker.UnpackSingle();
        }
        /// <summary>
        /// Reads the flag written by PackSingleFull(val1, val2). A 0 returns the caller's val1
        /// without consuming any further bits.
        /// </summary>
        public Single UnpackSingleFull( Single val1 )
        {
            if( bitPacker.UnpackByte( 1 ) == 0 )
            {
                return val1;
            }
            else
            {

                return bitPacker.UnpackSingle();
            }
        }


        public void PackSingle( Single val )
        {
            bitPacker.PackSingle( val, size.sign, size.exponent, size.bits );
        }
        /// <summary>
        /// Same flag scheme as PackSingleFull, but the changed value uses the size widths. An
        /// unchanged value costs one bit; a changed one costs one bit plus the packed width.
        /// </summary>
        public void PackSingle( Single val1, Single val2 )
        {
            if( val1 == val2 )
            {
                bitPacker.PackByte( 0, 1 );
                return;
            }
            else
            {
                bitPacker.PackByte( 1, 1 );
                bitPacker.PackSingle( val2, size.sign, size.exponent, size.bits );
            }
        }
        public Single UnpackSingle()
        {
            return bitPacker.UnpackSingle( size.sign, size.exponent, size.bits );
        }
        public Single UnpackSingle( Single val1 )
        {
            if( bitPacker.UnpackByte( 1 ) == 0 )
            {
                return val1;
            }
            else
            {

                return bitPacker.UnpackSingle( size.sign, size.exponent, size.bits );
            }
        }

        /// <summary>
        /// Strings and dates have no delta form, so each is written whole on every call.
        /// </summary>
        public void PackString( String val )
        {
            bitPacker.PackString( val, size.bits );
        }
        public String UnpackString()
        {
            return bitPacker.UnpackString(size.bits);
        }



        /// <summary>
        /// Fixed at 64 bits, so size has no effect on dates.
        /// </summary>
        public void PackDateTime( DateTime val )
        {
            bitPacker.PackDateTime( val, 64 );
        }
        public DateTime UnpackDateTime()
        {
            return bitPacker.UnpackDateTime( 64 );
        }

        public void PackQuaternionFull( BEPUutilities.Quaternion val )
        {
            bitPacker.PackQuaternion( val );
        }
        /// <summary>
        /// Flag-then-value, as for floats. Whether a value is skipped depends on the == operator of
        /// BEPUutilities.Quaternion.
        /// </summary>
        public void PackQuaternionFull( BEPUutilities.Quaternion val1, BEPUutilities.Quaternion val2 )
        {
            if( val1 == val2 )
            {
                bitPacker.PackByte( 0, 1 );
                return;
            }
            else
            {
                bitPacker.PackByte( 1, 1 );
                bitPacker.PackQuaternion( val2 );
            }
        }
        public BEPUutilities.Quaternion UnpackQuaternionFull()
        {
            return bitPacker.UnpackQuaternion();
        }
        public BEPUutilities.Quaternion UnpackQuaternionFull( BEPUutilities.Quaternion val1 )
        {
            if( bitPacker.UnpackByte( 1 ) == 0 )
            {
                return val1;
            }
            else
            {
                return bitPacker.UnpackQuaternion();
            }
        }


        public void PackQuaternion( BEPUutilities.Quaternion val )
        {
            bitPacker.PackQuaternion( val, size.sign, size.exponent, size.bits );
        }
        /// <summary>
        /// Sized variant of the flag scheme: val2 is packed with size.sign, size.exponent and
        /// size.bits.
        /// </summary>
        public void PackQuaternion( BEPUutilities.Quaternion val1, BEPUutilities.Quaternion val2 )
        {
            if( val1 == val2 )
            {
                bitPacker.PackByte( 0, 1 );
                return;
            }
            else
            {
                bitPacker.PackByte( 1, 1 );
                bitPacker.PackQuaternion( val2, size.sign, size.exponent, size.bits );
            }
        }
        public BEPUutilities.Quaternion UnpackQuaternion()
        {
            return bitPacker.UnpackQuaternion( size.sign, size.exponent, size.bits );
        }
        public BEPUutilities.Quaternion UnpackQuaternion( BEPUutilities.Quaternion val1 )
        {
            if( bitPacker.UnpackByte( 1 ) == 0 )
            {
                return val1;
            }
            else
            {
                return bitPacker.UnpackQuaternion( size.sign, size.exponent, size.bits );
            }
        }


        public void PackVector3Full( BEPUutilities.Vector3 val )
        {
            bitPacker.PackVector3( val );
        }
        /// <summary>
        /// Vector3 follows the quaternion pattern, with a full pair here and a sized pair below,
        /// each guarded by a one-bit changed flag.
        /// </summary>
        public void PackVector3Full( BEPUutilities.Vector3 val1, BEPUutilities.Vector3 val2 )
        {
            if( val1 == val2 )
            {
                bitPacker.PackByte( 0, 1 );
                return;
            }
            else
            {
                bitPacker.PackByte( 1, 1 );
                bitPacker.PackVector3( val2 );
            }
        }
        public BEPUutilities.Vector3 UnpackVector3Full()
        {
            return bitPacker.UnpackVector3();
        }
        public BEPUutilities.Vector3 UnpackVector3Full( BEPUutilities.Vector3 val1 )
        {
            if( bitPacker.UnpackByte( 1 ) == 0 )
            {
                return val1;
            }
            else
            {
                return bitPacker.UnpackVector3();
            }
        }

        public void PackVector3( BEPUutilities.Vector3 val )
        {
            bitPacker.PackVector3( val,size.sign,size.exponent,size.bits  );
        }
        public void PackVector3( BEPUutilities.Vector3 val1, BEPUutilities.Vector3 val2 )
        {
            if( val1 == val2 )
            {
                bitPacker.PackByte( 0, 1 );
                return;
            }
            else
            {
                bitPacker.PackByte( 1, 1 );
                bitPacker.PackVector3( val2, size.sign, size.exponent, size.bits );
            }
        }
        public BEPUutilities.Vector3 UnpackVector3()
        {
            return bitPacker.UnpackVector3( size.sign, size.exponent, size.bits );
        }
        public BEPUutilities.Vector3 UnpackVector3( BEPUutilities.Vector3 val1 )
        {
            if( bitPacker.UnpackByte( 1 ) == 0 )
            {
                return val1;
            }
            else
            {
                return bitPacker.UnpackVector3( size.sign, size.exponent, size.bits );
            }
        }


        /// <summary>
        /// Vector2 has only plain pack and unpack methods, with no delta form.
        /// </summary>
        public void PackVector2Full( BEPUutilities.Vector2 val )
        {
            bitPacker.PackVector2( val );
        }
        public BEPUutilities.Vector2 UnpackVector2Full()
        {
            return bitPacker.UnpackVector2();
        }

        public void PackVector2( BEPUutilities.Vector2 val )
        {
            bitPacker.PackVector2( val, size.sign, size.exponent, size.bits );
        }
        public BEPUutilities.Vector2 UnpackVector2()
        {
            return bitPacker.UnpackVector2( size.sign, size.exponent, size.bits );
        }

        /// <summary>
        /// Writes the ID's index in the referredIDs prefix instead of the 64-bit ID. With
        /// referredIDs {10, 42, 97} and referredIDCount 3, PackID(42) writes 1 in size.bits bits.
        /// Array.BinarySearch needs ascending order, and an ID not in the list gives a negative
        /// result, which throws.
        /// </summary>
        public void PackID( UInt64 id )
        {
            Int32 index = Array.BinarySearch( referredIDs, 0, referredIDCount, id );
            if( index < 0 )
            {
                throw new Exception( "referred ID " + id + " does not exist" );
            }
            bitPacker.PackUInt32( (UInt32)index, size.bits );
        }
        /// <summary>
        /// An unchanged ID costs one 0 bit. A changed one costs a 1 bit plus the index written by
        /// PackID, which still throws for an unknown id2.
        /// </summary>
        public void PackID( UInt64 id1, UInt64 id2 )
        {
            if( id1 == id2 )
            {
                bitPacker.PackByte( 0, 1 );
                return;
            }
            else
            {
                bitPacker.PackByte( 1, 1 );
                PackID( id2 );
            }
        }
        /// <summary>
        /// Maps an index back through referredIDs; with the list above, reading 1 returns 42. An
        /// index at or past referredIDCount or the array length throws rather than returning an
        /// entry outside the live prefix.
        /// </summary>
        public UInt64 UnpackID()
        {
            UInt32 index = bitPacker.UnpackUInt32( size.bits );
            if( index >= referredIDCount || index >= referredIDs.Length )
            {
                throw new Exception( "referred ID index " + index + " does not exist" );
            }
            return referredIDs[index];
        }
        /// <summary>
        /// Mirror of PackID(id1, id2): a 0 flag returns id1, otherwise it reads an index the same
        /// way UnpackID does.
        /// </summary>
        public UInt64 UnpackID( UInt64 id1 )
        {
            if( bitPacker.UnpackByte( 1 ) == 0 )
            {
                return id1;
            }
            else
            {

                return UnpackID();
            }
        }
    }
}
