/*
 * Defines an internal void callback type taking one speller.UserDataChange argument.
 */
using System.Runtime.CompilerServices;

namespace SpellerAdapter
{
    internal delegate void UserDataChangedDelegate(speller.UserDataChange lastChangeMade);
}
