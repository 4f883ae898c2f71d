#!/usr/bin/env bash
# The label printer for runs and tests: starts cupsd and adds the CUPS queue LabelPrinter, which
# writes each job as a PDF (cups-pdf) into the folder it prints. Idempotent; root or sudo.
set -euo pipefail
sudo=""; [ "$(id -u)" = 0 ] || sudo="sudo"
out=/var/spool/cups-pdf/LabelPrinter
if ! lpstat -r | grep -q "is running"; then
  $sudo cupsd
  for _ in $(seq 50); do lpstat -r | grep -q "is running" && break; sleep 0.2; done
fi
# cups-pdf:/LabelPrinter reads its own config, so other cups-pdf queues keep theirs; Label 1
# prefixes the job id, so a label never overwrites an earlier one of the same title.
sed -e "s|^Out .*|Out $out|" -e "s|^#Label 0|Label 1|" /etc/cups/cups-pdf.conf | $sudo tee /etc/cups/cups-pdf-LabelPrinter.conf >/dev/null
$sudo mkdir -p -m 1777 "$out"
lpstat -p LabelPrinter >/dev/null 2>&1 ||
  $sudo lpadmin -p LabelPrinter -E -v cups-pdf:/LabelPrinter -m "$(lpinfo -m | grep -m1 CUPS-PDF_noopt | cut -d' ' -f1)"
echo "$out"
