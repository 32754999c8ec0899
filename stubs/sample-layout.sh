#!/bin/sh
# Makes the sample layout the program reads beside its executable, in DIR (default /tmp/game):
#   DIR/bin/                 the build output (Game.exe, its config and the native stand-ins)
#   DIR/bin/Save/<league>/   the three league templates New starts from (Data.csv)
#   DIR/Game2ch/sample/      one data folder: LoadRom.dll and DataMake.exe (blank placeholders),
#                            the message catalogue, the name lists and the notice texts
# The league and file names carry the digits of the hidden strings that name them.
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
dir=${1:-/tmp/game}
data="$dir/Game2ch/sample"
mkdir -p "$dir/bin" "$data/ItemsData.xml../wav" "$data/OPList.xml../wav"
# COPY_BUILD=0 leaves DIR/bin as it is (the tests run from there).
[ "${COPY_BUILD:-1}" = 0 ] || cp -r "$top"/bin/. "$dir/bin/"
: > "$data/LoadRom.dll"
: > "$data/DataMake.exe"
# Message catalogue: section,item,text
printf '%s\r\n' \
  '1,1,Sample session' '1,2,Use the update?' '1,3,Entry' '1,4,New entry' '1,5,Lobby' '1,6,Pages' \
  '1,7,Page 1' '1,8,Page 2' '1,9,Tools' '1,10,New session' '1,11,Resume' '1,12,Load' \
  '1,13,Exit' '1,14,Launch' '1,15,No update' '1,16,Configure' '1,17,Settings' '1,18,Folder stored' \
  '1,20,Presets' '1,21,Default' '1,22,Alternate' '1,23,Extra page' '1,24,Voices' '2,1,Accept the challenge?' \
  '2,2,Challenge declined' '3,1,Enter your key' '3,2,Check' '3,3,Cancel' '3,4,Paste' '3,5,Skip' \
  '3,6,No licence' '3,7,Key too short' '3,8,Wrong key' '3,10,Delete all?' '4,1,Details' '4,2,Close' \
  '5,1,Save' '5,2,Send' '5,3,Close' '5,4,Choose' '5,5,That is you' '5,6,Entry saved' \
  '5,7,Entry not saved' '5,8,Make an entry first' '5,10,Name' '5,11,Place' '5,12,Text' '5,13,Note' \
  '5,14,Number' '5,15,Kind' '5,16,Message' '5,20,Choose a row' '6,1,Entry' '6,2,Lobby' \
  '6,3,Players' '6,4,Messages' '6,5,Input' '7,1,Grayscale changed' '10,1,Settings' '10,2,Mode ' \
  '11,1,Confirm' '11,2,OK' '11,3,Cancel' '13,1,Logging on' '13,2,Send the logs?' '13,3,Logs sent' \
  '50,1,First order' '50,2,Second order' '51,1,Random order' '51,2,Registered order' '51,3,Random progress' > "$data/Message.xml1912869573"
# Team names (first list) and player names (second list): number,name
printf '%s\r\n' '1,Red Team' '2,Blue Team' '3,Green Team' > "$data/ItemsData.xml1912881616"
printf '%s\r\n' '101,Aoki' '102,Baba' '103,Chiba' '104,Doi' '105,Endo' '201,Fujii' '202,Goto' \
  '203,Hara' '204,Ito' '205,Jin' '301,Kato' '302,Mori' '303,Noda' '304,Ono' '305,Sato' > "$data/ItemsData.xml1912881655"
# Notice texts by type
printf '%s\r\n' '1,A message came' '2,Someone joined' '3,Someone left' > "$data/ItemsData.xml"
: > "$data/OPList.xml"
for league in 1912892347 1912892337 1912892359; do
  mkdir -p "$dir/bin/Save/$league"
  printf '%s\r\n' 0 '1,Red Team,101,102,103,104,105' '2,Blue Team,201,202,203,204,205' \
    '3,Green Team,301,302,303,304,305' > "$dir/bin/Save/$league/Data.csv"
done
