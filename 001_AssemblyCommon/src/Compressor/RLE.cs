/*
 * Run-length coding for byte buffers with many zeros. Data is written as alternating pairs of a
 * literal run of non-zero bytes and a zero run, each count stored in 4 bits. Decoding rebuilds
 * exactly dataLen bytes from the same sequence.
 */
namespace Compressor {
    public class RLE0 {

        const int RunBits = 4;
        /// <summary>
        /// Largest count that fits in RunBits, here 15. Longer runs are split, leaving a
        /// zero-length run in between.
        /// </summary>
        const int MaxRun = (1 << RunBits) - 1;

        public void Compress(byte []data, int dataLen, Common.BitPacker compressedPacker)
        {
	        uint i = 0;
	        while (i < dataLen)
	        {
		        uint wordCount = 0;
		        // For {5, 7, 0, 0, 0, 9} this writes count 2 with 5 and 7, zero run 3, then count
		        // 1 with 9 and zero run 0.
		        for(;wordCount < MaxRun; wordCount++)
		        {
			        if(i + wordCount == dataLen || data[i + wordCount] == 0)
				        break;
		        }

		        compressedPacker.PackUInt32( wordCount, RunBits );
		        for (uint j = 0; j < wordCount; j++)
			        compressedPacker.PackByte(data[i + j], 8);

		        i += wordCount;
		        wordCount = 0;

		        for(;wordCount < MaxRun; wordCount++)
		        {
			        if(i + wordCount == dataLen || data[i + wordCount] != 0)
				        break;
		        }

		        compressedPacker.PackUInt32( wordCount, RunBits );
		        i += wordCount;
	        }
	        return ;
        }
        public void Decompress(byte []data, int dataLen, Common.BitPacker compressedPacker)
        {
	        uint i = 0;
	        while (i < dataLen)
	        {
		        uint wordCount;

                wordCount = compressedPacker.UnpackUInt32( RunBits );
		        // Both sides must use the same dataLen, since any count that runs past it throws.
		        if (i + wordCount > dataLen)
			        throw new System.Exception( "run exceeds data length" );
		        for(uint j = 0; j < wordCount; j++)
			        data[i + j] = compressedPacker.UnpackByte( 8 );
		        i += wordCount;

		        wordCount = 0;
                wordCount = compressedPacker.UnpackUInt32( RunBits );
		        if (i + wordCount > dataLen)
			        throw new System.Exception( "run exceeds data length" );
		        for (uint j = 0; j < wordCount; j++)
			        data[i + j] = 0;
		        i += wordCount;

               
	        }
        }
    }
}
