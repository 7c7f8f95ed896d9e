/*
 * Declares a class with no members beyond an empty constructor.
 */
using Microsoft.Win32;

namespace IxteNo
{
   class Class1
   {
      public Class1()
      {
      }
   }
}
