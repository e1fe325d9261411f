/*
 * Turns a scanned QR payload into a Student and resolves numeric codes to display labels.
 * convert_qr deserializes a JSON string array and assigns each element by its position. It
 * resolves event and city ids through Database lookups and the other codes through the static
 * switch tables. Comma-separated interest id lists are rewritten by convert_multiple into
 * newline-separated labels, but only after every position has been read. Every table maps 0 to
 * "Not Given" and an unlisted code to an empty string, while get_random_string builds random
 * uppercase-alphanumeric strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace DorreLix
{
	/// <summary>
	/// Every member is static, so callers use Converter.method directly and pass in the Database
	/// whenever a lookup needs one.
	/// </summary>
	class Converter
	{
		/// <summary>
		/// Returns a display name for an event id; 0 is the catch-all selection and is answered
		/// without touching the database.
		/// </summary>
		public static string convert_event(int event_id, Database database)
		{
			if (event_id == 0)
				return "All Fairs";
			// get_event returns the first EventCity row whose event_id matches, so when several
			// cities share an event the name comes from whichever matching row SQLite yields
			// first.
			var try_event = database.get_event(event_id);
			// A missing row or an empty-string name falls through to the fixed not-found label.
			if (try_event != null && try_event.event_name != "")
				return try_event.event_name;
			else
				return "Fair Not Found - Fair Not Found";
		}

		/// <summary>
		/// Same pattern as convert_event but keyed on city id: 0 means all cities, otherwise the
		/// name comes from the first EventCity row with that city_id.
		/// </summary>
		public static string convert_event_city (int city_id, Database database)
		{
			if (city_id == 0)
				return "All Cities";
			var try_event_city = database.get_event_via_city(city_id);
			if (try_event_city != null && try_event_city.city_name != "")
				return try_event_city.city_name;
			else
				return "Unidentified City";
		}

		/// <summary>
		/// Returns Size characters drawn independently from the 36-symbol alphabet; Size 0 or a
		/// negative Size skips the loop and yields an empty string.
		/// </summary>
		public static string get_random_string(int Size)
		{
			string input = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			Random rand = new Random();
			StringBuilder builder = new StringBuilder();
			char ch;
			for (int i = 0; i < Size; i++)
			{
				// Next's upper bound is exclusive, so the index runs from 0 to 35 and every letter
				// and digit can be picked; Size 4 might yield a string such as "K3Z0".
				ch = input[rand.Next(0, input.Length)];
				builder.Append(ch);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Reads the payload as a JSON array of strings in which position, not any key, decides
		/// which Student field each value fills; ["3","7","B12",...] sets event_id 3, event_city 7
		/// and barcode B12. Positions past 19 are ignored, and a shorter array leaves the later
		/// fields at their defaults.
		/// </summary>
		public static Student convert_qr(string json, Database database)
		{
			// Invalid JSON or a non-array payload makes Json.NET throw here, before any field is
			// assigned.
			List<string> items = JsonConvert.DeserializeObject<List<string>>(json);
			Student student = new Student();
			// Position of the current item; it is incremented after every item, including items
			// past the last case.
			int i = 0;

			foreach (string item in items)
			{
				switch (i)
				{
					// Numeric positions go through Convert.ToInt32, which throws FormatException
					// for non-numeric text, and each id is resolved to its label immediately, so
					// position 0 already triggers a database read.
					case 0:
						student.event_id = Convert.ToInt32(item);
						student.event_name = convert_event(student.event_id, database);
						break;
					// Position 1 is stored in event_city, the column that Database.get_students
					// filters on.
					case 1:
						student.event_city = Convert.ToInt32(item);
						student.event_city_name = convert_event_city(student.event_city, database);
						break;
					case 2:
						student.barcode = item;
						break;
					case 3:
						student.email = item;
						break;
					case 4:
						student.name = item;
						break;
					case 5:
						student.gender = item;
						break;
					case 6:
						student.birthday = item;
						break;
					case 7:
						student.mobile = item;
						break;
					// The student's own country is resolved through the same table that is used
					// for the country interest list.
					case 8:
						student.country_id = Convert.ToInt32(item);
						student.country_name = convert_countries(student.country_id);
						break;
					// State and city arrive as both an id and a ready-made label in positions 9 to
					// 12, so neither needs a lookup.
					case 9:
						student.state_id = Convert.ToInt32(item);
						break;
					case 10:
						student.state_name = item;
						break;
					case 11:
						student.city_id = Convert.ToInt32(item);
						break;
					case 12:
						student.city_name = item;
						break;
					// Study level and study timing codes are turned into labels by
					// convert_study_level and convert_study_in; an unlisted code yields an empty
					// label.
					case 13:
						student.study_level = Convert.ToInt32(item);
						student.study_level_name = convert_study_level(student.study_level);
						break;
					case 14:
						student.study_in = Convert.ToInt32(item);
						student.study_in_name = convert_study_in(student.study_in);
						break;
					// Positions 15 to 18 are kept as raw comma-separated id lists at this point
					// and are converted only after the loop.
					case 15:
						student.interests_course_ids = item;
						break;
					case 16:
						student.interests_area_ids = item;
						break;
					case 17:
						student.interests_language_ids = item;
						break;
					case 18:
						student.interests_country_ids = item;
						break;
					case 19:
						student.reg_type = item;
						break;
				}
				i++;
			}
			// This runs after the loop, so fields that a short array never set are still null and
			// come out as "None Selected"; afterwards the _ids fields hold labels, not ids.
			student.interests_course_ids = convert_multiple("courses", student.interests_course_ids);
			student.interests_area_ids = convert_multiple("areas", student.interests_area_ids);
			student.interests_language_ids = convert_multiple("languages", student.interests_language_ids);
			student.interests_country_ids = convert_multiple("countries", student.interests_country_ids);
			return student;
		}

		/// <summary>
		/// Turns a comma-separated id list into one label per line, using the table chosen by type;
		/// type "areas" with ",8,12," gives "Computer sciences\nEngineering".
		/// </summary>
		public static string convert_multiple (string type, string values)
		{
			// This checks the whole list only, so a list such as "0,5" gets past it and produces
			// the "Not Given" label for its 0.
			if (values == null || values == "0" || values == "")
				return "None Selected";
			
			// Stripping the outer commas keeps Split from producing empty leading or trailing
			// tokens; an inner empty token, as in "8,,12", still fails TryParse and is skipped.
			values = values.Trim(new Char[]{','});
			string[] each_value = values.Split (new Char[]{ ',' });
			string return_val = ""; 
			foreach (string each_value_item in each_value)
			{
				int id = 0;
				// Tokens that are not integers are skipped silently, although int.TryParse accepts
				// surrounding whitespace, so " 8" still counts; if no token parses, the result is
				// an empty string.
				if (int.TryParse (each_value_item, out id)) 
				{
					// A newline is added before the next label only once something has been
					// collected; a known type with an unlisted id appends an empty label, so areas
					// "8,99,12" gives "Computer sciences\n\nEngineering" with a blank middle line.
					if (return_val != "")
						return_val = return_val + "\n";
					// An unrecognised type string matches no case, so the result stays empty.
					switch (type) 
					{
					case "courses":
						return_val = return_val + convert_courses (id);
						break;
					case "areas":
						return_val = return_val + convert_areas (id);
						break;
					case "languages":
						return_val = return_val + convert_languages (id);
						break;
					case "countries":
						return_val = return_val + convert_countries (id);
						break;
					}
				}
			}
			return return_val; 
		}

		/// <summary>
		/// Maps study level codes 0 to 7 to labels; any other value, negatives included, returns an
		/// empty string.
		/// </summary>
		public static string convert_study_level (int id)
		{
			switch (id) 
			{
			case 0:
				return "Not Given";
			case 1:
				return "School";
			case 2:
				return "Undergraduate";
			case 3:
				return "Technician";
			case 4:
				return "Postgraduate";
			case 5:
				return "Masters";
			case 6:
				return "PhD";
			case 7:
				return "Graduate";
			default:
				return "";
			}
		}

		/// <summary>
		/// Maps study timing codes 0 to 4 to labels; any other value returns an empty string.
		/// </summary>
		public static string convert_study_in (int id)
		{
			switch (id) 
			{
			case 0:
				return "Not Given";
			case 1:
				return "Less than 3 months";
			case 2:
				return "3 - 6 months time";
			case 3:
				return "6 - 12 months time";
			case 4:
				return "More than 1 year";
			default:
				return "";
			}
		}

		/// <summary>
		/// Course codes are sparse (0, 2, 5 to 8, 11, 13, 14, 22 to 24), and codes in the gaps,
		/// such as 1 or 3, fall to the empty-string default.
		/// </summary>
		public static string convert_courses (int id)
		{
			switch (id) 
			{
			case 0:
				return "Not Given";
			case 2:
				return "Language Programs";
			case 5:
				return "PhD";
			case 6:
				return "Certificate / Diploma courses";
			case 7:
				return "MBA";
			case 8:
				return "Undergraduate";
			case 11:
				return "Career based/Vocational";
			case 13:
				return "Executive Programs";
			case 14:
				return "Masters";
			case 22:
				return "High School/Summer camps";
			case 23:
				return "Work & Study / Intern / Au pair";
			case 24:
				return "Summer Camps";
			default:
				return "";
			}
		}

		/// <summary>
		/// Area codes are sparse as well; 1, 3 and 7, for example, have no case and return an empty
		/// string, which convert_multiple can turn into a blank line.
		/// </summary>
		public static string convert_areas (int id)
		{
			switch (id) 
			{
			case 0:
				return "Not Given";
			case 2:
				return "Agriculture & Agronomy";
			case 4:
				return "Environmental Studies and Forestry";
			case 5:
				return "Architecture";
			case 6:
				return "Business and Management";
			case 8:
				return "Computer sciences";
			case 10:
				return "Dentistry";
			case 11:
				return "Economics";
			case 12:
				return "Engineering";
			case 20:
				return "Law";
			case 22:
				return "Mathematics & Statistics";
			case 23:
				return "Medicine";
			case 24:
				return "Healthcare science";
			case 26:
				return "Psychology";
			case 27:
				return "Social Sciences";
			case 28:
				return "Sports Sciences";
			case 33:
				return "Veterinary and Zoology";
			case 37:
				return "Art and Design";
			case 38:
				return "Fashion";
			case 40:
				return "Film  Media and Communication";
			case 43:
				return "Archaeology";
			case 44:
				return "Performing arts";
			case 46:
				return "Languages";
			case 48:
				return "Tourism, Hospitality, Culinary";
			case 52:
				return "Marketing and PR";
			case 54:
				return "Education";
			case 57:
				return "Biology Sciences";
			case 58:
				return "Anthropology";
			case 59:
				return "Chemistry";
			case 60:
				return "Earth sciences";
			case 61:
				return "History";
			case 62:
				return "Literature";
			case 63:
				return "Music";
			case 64:
				return "Philosophy and Logic";
			case 65:
				return "Physics";
			case 66:
				return "Political Science";
			case 67:
				return "Sociology";
			case 68:
				return "Astronomy";
			case 69:
				return "Aviation";
			default:
				return "";
			}
		}

		/// <summary>
		/// Language codes run through 0 and 2 to 22 without gaps; 1 and anything above 22 return an
		/// empty string.
		/// </summary>
		public static string convert_languages (int id)
		{
			switch (id) 
			{
			case 0:
				return "Not Given";
			case 2:
				return "French";
			case 3:
				return "Arabic";
			case 4:
				return "Spanish";
			case 5:
				return "Portuguese - Portugal";
			case 6:
				return "Portuguese";
			case 7:
				return "German";
			case 8:
				return "Dutch";
			case 9:
				return "Russian";
			case 10:
				return "Italian";
			case 11:
				return "Japanese";
			case 12:
				return "Mandarin";
			case 13:
				return "Korean";
			case 14:
				return "Cantonese";
			case 15:
				return "Thai";
			case 16:
				return "Polish";
			case 17:
				return "Business English";
			case 18:
				return "Examination Preparation - English";
			case 19:
				return "English for Specific Purpose";
			case 20:
				return "Czech";
			case 21:
				return "English";
			case 22:
				return "Hebrew";
			default:
				return "";
			}
		}

		/// <summary>
		/// Used both for the student's own country (position 8 in convert_qr) and for the country
		/// interest list. Codes run up to 252 with gaps at 23, 32, 121, 189 and 193, and those gaps
		/// return an empty string. Codes 247 to 250 name groups or regions rather than single
		/// countries.
		/// </summary>
		public static string convert_countries (int id)
		{
			switch (id) 
			{
			case 0:
				return "Not Given";
			case 1:
				return "United States";
			case 2:
				return "Canada";
			case 3:
				return "Australia";
			case 4:
				return "France";
			case 5:
				return "Germany";
			case 6:
				return "Iceland";
			case 7:
				return "Ireland";
			case 8:
				return "Italy";
			case 9:
				return "Spain";
			case 10:
				return "Sweden";
			case 11:
				return "Austria";
			case 12:
				return "Belgium";
			case 13:
				return "Finland";
			case 14:
				return "Czech Republic";
			case 15:
				return "Denmark";
			case 16:
				return "Norway";
			case 17:
				return "United Kingdom";
			case 18:
				return "Switzerland";
			case 19:
				return "New Zealand";
			case 20:
				return "Russia";
			case 21:
				return "Portugal";
			case 22:
				return "Netherlands";
			case 24:
				return "Afghanistan";
			case 25:
				return "Aland Islands";
			case 26:
				return "Albania";
			case 27:
				return "Algeria";
			case 28:
				return "American Samoa";
			case 29:
				return "Andorra";
			case 30:
				return "Angola";
			case 31:
				return "Anguilla";
			case 33:
				return "Antigua and Barbuda";
			case 34:
				return "Argentina";
			case 35:
				return "Armenia";
			case 36:
				return "Aruba";
			case 37:
				return "Azerbaijan";
			case 38:
				return "Bahamas";
			case 39:
				return "Bahrain";
			case 40:
				return "Bangladesh";
			case 41:
				return "Barbados";
			case 42:
				return "Belarus";
			case 43:
				return "Belize";
			case 44:
				return "Benin";
			case 45:
				return "Bermuda";
			case 46:
				return "Bhutan";
			case 47:
				return "Bolivia";
			case 48:
				return "Bosnia and Herzegovina";
			case 49:
				return "Botswana";
			case 50:
				return "Bouvet Island";
			case 51:
				return "Brazil";
			case 52:
				return "British Indian Ocean Territory";
			case 53:
				return "Brunei Darussalam";
			case 54:
				return "Bulgaria";
			case 55:
				return "Burkina Faso";
			case 56:
				return "Burundi";
			case 57:
				return "Cambodia";
			case 58:
				return "Cameroon";
			case 59:
				return "Cape Verde";
			case 60:
				return "Cayman Islands";
			case 61:
				return "Central African Republic";
			case 62:
				return "Chad";
			case 63:
				return "Chile";
			case 64:
				return "China";
			case 65:
				return "Christmas Island";
			case 66:
				return "Cocos (Keeling) Islands";
			case 67:
				return "Colombia";
			case 68:
				return "Comoros";
			case 69:
				return "Congo";
			case 70:
				return "The Democratic Republic of Congo  ";
			case 71:
				return "Cook Islands";
			case 72:
				return "Costa Rica";
			case 73:
				return "Cote d Ivoire";
			case 74:
				return "Croatia";
			case 75:
				return "Cuba";
			case 76:
				return "Cyprus";
			case 77:
				return "Djibouti";
			case 78:
				return "Dominica";
			case 79:
				return "Dominican Republic";
			case 80:
				return "Ecuador";
			case 81:
				return "Egypt";
			case 82:
				return "El Salvador";
			case 83:
				return "Equatorial Guinea";
			case 84:
				return "Eritrea";
			case 85:
				return "Estonia";
			case 86:
				return "Ethiopia";
			case 87:
				return "Falkland Islands (Malvinas)";
			case 88:
				return "Faroe Islands";
			case 89:
				return "Fiji";
			case 90:
				return "French Guiana";
			case 91:
				return "French Polynesia";
			case 92:
				return "French Southern Territories";
			case 93:
				return "Gabon";
			case 94:
				return "Gambia";
			case 95:
				return "Georgia";
			case 96:
				return "Ghana";
			case 97:
				return "Gibraltar";
			case 98:
				return "Greece";
			case 99:
				return "Greenland";
			case 100:
				return "Grenada";
			case 101:
				return "Guadeloupe";
			case 102:
				return "Guam";
			case 103:
				return "Guatemala";
			case 104:
				return "Guernsey";
			case 105:
				return "Guinea";
			case 106:
				return "Guinea-Bissau";
			case 107:
				return "Guyana";
			case 108:
				return "Haiti";
			case 109:
				return "Heard Island and McDonald Islands";
			case 110:
				return "Vatican City";
			case 111:
				return "Honduras";
			case 112:
				return "Hong Kong";
			case 113:
				return "Hungary";
			case 114:
				return "India";
			case 115:
				return "Indonesia";
			case 116:
				return "Iran";
			case 117:
				return "Iraq";
			case 118:
				return "Israel";
			case 119:
				return "Jamaica";
			case 120:
				return "Japan";
			case 122:
				return "Jordan";
			case 123:
				return "Kazakhstan";
			case 124:
				return "Kenya";
			case 125:
				return "Kiribati";
			case 126:
				return "North Korea";
			case 127:
				return "South Korea";
			case 128:
				return "Kuwait";
			case 129:
				return "Kyrgyzstan";
			case 130:
				return "Lao Peoples Democratic Republic";
			case 131:
				return "Letonia";
			case 132:
				return "Lebanon";
			case 133:
				return "Lesotho";
			case 134:
				return "Liberia";
			case 135:
				return "Libya";
			case 136:
				return "Liechtenstein";
			case 137:
				return "Lithuania";
			case 138:
				return "Luxembourg";
			case 139:
				return "Macao";
			case 140:
				return "Macedonia";
			case 141:
				return "Madagascar";
			case 142:
				return "Malawi";
			case 143:
				return "Malaysia";
			case 144:
				return "Maldives";
			case 145:
				return "Mali";
			case 146:
				return "Malta";
			case 147:
				return "Marshall Islands";
			case 148:
				return "Martinique";
			case 149:
				return "Mauritania";
			case 150:
				return "Mauritius";
			case 151:
				return "Mayotte";
			case 152:
				return "Mexico";
			case 153:
				return "Federated States of Micronesia  ";
			case 154:
				return "Moldova";
			case 155:
				return "Monaco";
			case 156:
				return "Mongolia";
			case 157:
				return "Montenegro";
			case 158:
				return "Montserrat";
			case 159:
				return "Morocco";
			case 160:
				return "Mozambique";
			case 161:
				return "Myanmar";
			case 162:
				return "Namibia";
			case 163:
				return "Nauru";
			case 164:
				return "Nepal";
			case 165:
				return "Netherlands Antilles";
			case 166:
				return "New Caledonia";
			case 167:
				return "Nicaragua";
			case 168:
				return "Niger";
			case 169:
				return "Nigeria";
			case 170:
				return "Niue";
			case 171:
				return "Norfolk Island";
			case 172:
				return "Northern Mariana Islands";
			case 173:
				return "Oman";
			case 174:
				return "Pakistan";
			case 175:
				return "Palau";
			case 176:
				return "Palestine";
			case 177:
				return "Panama";
			case 178:
				return "Papua New Guinea";
			case 179:
				return "Paraguay";
			case 180:
				return "Peru";
			case 181:
				return "Philippines";
			case 182:
				return "Pitcairn";
			case 183:
				return "Poland";
			case 184:
				return "Puerto Rico";
			case 185:
				return "Qatar";
			case 186:
				return "Reunion";
			case 187:
				return "Romania";
			case 188:
				return "Rwanda";
			case 190:
				return "Saint Helena";
			case 191:
				return "Saint Kitts and Nevis";
			case 192:
				return "Saint Lucia";
			case 194:
				return "Saint Pierre and Miquelon";
			case 195:
				return "Saint Vincent and the Grenadines";
			case 196:
				return "Samoa";
			case 197:
				return "San Marino";
			case 198:
				return "Sao Tome and Principe";
			case 199:
				return "Saudi Arabia";
			case 200:
				return "Senegal";
			case 201:
				return "Serbia";
			case 202:
				return "Seychelles";
			case 203:
				return "Sierra Leone";
			case 204:
				return "Singapore";
			case 205:
				return "Slovakia";
			case 206:
				return "Slovenia";
			case 207:
				return "Solomon Islands";
			case 208:
				return "Somalia";
			case 209:
				return "South Africa";
			case 210:
				return "South Georgia and the South Sandwich Islands";
			case 211:
				return "Sri Lanka";
			case 212:
				return "Sudan";
			case 213:
				return "Suriname";
			case 214:
				return "Svalbard and Jan Mayen";
			case 215:
				return "Swaziland";
			case 216:
				return "Syria";
			case 217:
				return "Taiwan";
			case 218:
				return "Tajikistan";
			case 219:
				return "Tanzania";
			case 220:
				return "Thailand";
			case 221:
				return "Timor-Leste";
			case 222:
				return "Togo";
			case 223:
				return "Tokelau";
			case 224:
				return "Tonga";
			case 225:
				return "Trinidad and Tobago";
			case 226:
				return "Tunisia";
			case 227:
				return "Turkey";
			case 228:
				return "Turkmenistan";
			case 229:
				return "Turks and Caicos Islands";
			case 230:
				return "Tuvalu";
			case 231:
				return "Uganda";
			case 232:
				return "Ukraine";
			case 233:
				return "United Arab Emirates";
			case 234:
				return "United States Minor Outlying Islands";
			case 235:
				return "Uruguay";
			case 236:
				return "Uzbekistan";
			case 237:
				return "Vanuatu";
			case 238:
				return "Venezuela";
			case 239:
				return "Vietnam";
			case 240:
				return "Virgin Islands British";
			case 241:
				return "Virgin Islands  U.S.";
			case 242:
				return "Wallis and Futuna";
			case 243:
				return "Western Sahara";
			case 244:
				return "Yemen";
			case 245:
				return "Zambia";
			case 246:
				return "Zimbabwe";
			case 247:
				return "Xpo Countries";
			case 248:
				return "Gulf Countries";
			case 249:
				return "Asia";
			case 250:
				return "Asian Countries";
			case 251:
				return "Curacao";
			case 252:
				return "Latvia";
			// Unlisted or negative codes return an empty string rather than throwing, so callers
			// never get null from this table.
			default:
				return "";
			}
		}
	}
}
