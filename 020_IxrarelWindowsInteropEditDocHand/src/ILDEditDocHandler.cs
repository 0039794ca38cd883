/*
 * Declares three text-exchange calls: reading left and right text into caller buffers with lengths
 * passed by reference, inserting a string, and replacing both sides.
 */
using System.Text;

namespace Ixrarel.Windows.Interop.EditDocHandler
{
    public interface ILDEditDocHandler
    {
        int getInputFromDLL(StringBuilder lpLeft,ref int pLenLeft, StringBuilder lpRight,ref int pLenRight);
        int insertFromDLLProxy(string lpInsert,int iSize);
        int replaceFromDLL(string lpLeft, int iOldLenLeft, int iNewLenLeft, string lpRight, int iOldLenRight, int iNewLenRight);
    }
}
