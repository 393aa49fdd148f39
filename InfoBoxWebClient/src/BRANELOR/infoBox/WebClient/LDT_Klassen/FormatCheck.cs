/*
 * Lays out one line of text from four values in fixed-width, left-aligned columns: bef (48 wide),
 * satzlaenge (3, in parentheses), befValue (30) and befKey (4, in parentheses). formatNr picks the
 * column order, bit decides whether satzlaenge is shown and code decides whether befKey is shown.
 * Values longer than their width are not cut, so they push the following columns to the right, and
 * shorter ones are padded with spaces.
 */
using System;

namespace BRANELOR.infoBox.WebClient.LDT_Klassen
{
    class FormatCheck
    {
        /// <summary>
        /// A formatNr other than 0 to 3 falls through to the standard line built first, which shows
        /// all four values.
        /// </summary>
        public string getFormat(int formatNr, bool bit, bool code, string bef, string satzlaenge, string befValue, string befKey)
        {

            //Standard format
            string satz = String.Format("{0,-48}  ({1,-3})|  {2, -30}     ({3, -4})", bef, satzlaenge, befValue, befKey);

            // Layout 0 keeps bef first; with both bit and code set it puts three more spaces
            // before befKey than the standard line does.
            if (formatNr == 0)
            {
                if (bit == true)
                {
                    if (code == true)
                    {
                        satz = String.Format("{0,-48}  ({1,-3})|  {2, -30}        ({3, -4})", bef, satzlaenge, befValue, befKey);

                        return satz;
                    }
                }
                if (bit == true && code == false)
                {
                    satz = String.Format("{0,-48}  ({1,-3})|  {2, -30}", bef, satzlaenge, befValue);

                    return satz;

                }
                if (bit == false)
                {
                    if (code == true)
                    {
                        satz = String.Format("{0,-48}  |  {1, -30}        ({2, -4})", bef, befValue, befKey);

                        return satz;
                    }
                }
                // Example: bef "Name" and befValue "X" give "Name" padded to 48 characters, then "
                // |  ", then "X" padded to 30, which is 83 characters in all.
                if (bit == false && code == false)
                {
                    satz = String.Format("{0,-48}  |  {1, -30}", bef, befValue);

                    return satz;
                }

                return satz;
            }

            // Layout 1 puts befValue first and bef last, with satzlaenge and befKey between them
            // when their flags are set.
            if (formatNr == 1)
            {
                if (bit == true)
                {
                    if (code == true)
                    {
                        satz = String.Format("{0, -30}  ({1, -4}) |  ({2,-3})     {3,-48}", befValue, befKey,
                            satzlaenge, bef);

                        return satz;
                    }
                }
                if (bit == true && code == false)
                {
                    satz = String.Format("{0, -30} |  ({1,-3})        {2,-48}", befValue, satzlaenge, bef);

                    return satz;

                }
                if (bit == false)
                {
                    if (code == true)
                    {
                        satz = String.Format("{0, -30}  ({1, -4}) |  {2,-48}", befValue, befKey, bef);

                        return satz;
                    }
                }
                if (bit == false && code == false)
                {
                    satz = String.Format("{0, -30} |  {1,-48}", befValue, bef);

                    return satz;
                }

                return satz;
            }

            // Layout 2 leads with befKey when code is set; without code it has the same column
            // order as layout 1, with different spacing when bit is set.
            if (formatNr == 2)
            {
                if (bit == true)
                {
                    if (code == true)
                    {
                        satz = String.Format("({0, -4}) {1, -30} |    ({2,-3})    {3,-48}", befKey, befValue,
                            satzlaenge, bef);

                        return satz;
                    }
                }
                if (bit == true && code == false)
                {
                    satz = String.Format("{0, -30} |  ({1,-3})  {2,-48}", befValue, satzlaenge, bef);

                    return satz;

                }
                if (bit == false)
                {
                    if (code == true)
                    {
                        satz = String.Format("({0, -4}) {1, -30} |    {2,-48}", befKey, befValue, bef);

                        return satz;
                    }
                }
                if (bit == false && code == false)
                {
                    satz = String.Format("{0, -30} |  {1,-48}", befValue, bef);

                    return satz;
                }

                return satz;
            }


            // Layout 3 leads with satzlaenge when bit is set and with befKey otherwise, and always
            // ends with bef.
            if (formatNr == 3)
            {
                if (bit == true)
                {
                    if (code == true)
                    {
                        satz = String.Format("({0,-3})    ({1, -4}){2,-30}  |  {3,-48}", satzlaenge, befKey, befValue, bef);

                        return satz;
                    }
                }
                if (bit == true && code == false)
                {
                    satz = String.Format("({0,-3})    {1,-30}  |  {2,-48}", satzlaenge, befValue, bef);

                    return satz;

                }
                if (bit == false)
                {
                    if (code == true)
                    {
                        satz = String.Format("({0, -4})   {1,-30}  |  {2,-48}", befKey, befValue, bef);

                        return satz;
                    }
                }
                if (bit == false && code == false)
                {
                    satz = String.Format("{0,-30}  |  {1,-48}", befValue, bef);

                    return satz;
                }

                return satz;
            }


            // Reached only for a formatNr outside 0 to 3, since each layout block returns.
            return satz;

        }

    }
}
